using System.Collections.Generic;

namespace EvlaZo.GameHotKey.SmartCastings
{
    /// <summary>
    /// 找色: the colours smart casting looks for.
    /// </summary>
    public class ImageSeekForColorRGB
    {
        /// <summary>
        /// The colours of one smart casting key and how many found points it keeps at most.
        /// </summary>
        public class SmartCastingImageSeekElement
        {
            public int MaxStackSize { get; private set; }

            public List<ColorARGB> SeekColors { get; private set; }

            public SmartCastingImageSeekElement(int maxStackSize, List<ColorARGB> seekColors)
            {
                MaxStackSize = maxStackSize;
                SeekColors = seekColors;
            }
        }
    }
}
