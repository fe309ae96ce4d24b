/*
 * Supplies the resolution choices for a combo box: the fixed list 1080, 720, 640, 480 and 320,
 * exposed through the static CmbContent property, which raises StaticPropertyChanged on every set.
 * Constructing an instance or calling InitDatum restores the full list, and RemoveRange always
 * starts again from the full five entries before removing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace EvlaZo.Model
{
    internal class ResolutionComboxValues
    {
        public ResolutionComboxValues()
        {
            InitDatum();
        }

        /// <summary>
        /// After this call, CmbContent and tempComDatum refer to the same list object.
        /// </summary>
        public static void InitDatum()
        {
            InitGlobalDatum();
            CmbContent = tempComDatum;
        }

        private static void InitGlobalDatum()
        {
            // Clear empties the previous list, which CmbContent may still reference from an
            // earlier call, before a fresh five-item list replaces tempComDatum.
            tempComDatum.Clear();
            tempComDatum = new List<string> { "1080", "720", "640", "480", "320" };
        }

        private static List<string> tempComDatum = new List<string>();

        public static List<string> _cmbContent = new List<string>();
        // 绑定的属性
        public static List<string> CmbContent
        {
            get => _cmbContent;
            set
            {
                _cmbContent = value;
                StaticPropertyChanged?.Invoke(null, new System.ComponentModel.PropertyChangedEventArgs(nameof(CmbContent)));
            }
        }

        public static event EventHandler<System.ComponentModel.PropertyChangedEventArgs> StaticPropertyChanged;

        /// <summary>
        /// Removals are not cumulative: RemoveRange(0, 2) leaves 640, 480 and 320 no matter what
        /// was removed before. An index or count outside the five entries makes List.RemoveRange
        /// throw. Assigning a new list gives bindings a new reference and raises the event.
        /// </summary>
        public static void RemoveRange(int index, int count)
        {
            if (CmbContent != null)
            {
                InitGlobalDatum();
                tempComDatum.RemoveRange(index, count);
                CmbContent = tempComDatum;
            }
            
        }
    }
}
