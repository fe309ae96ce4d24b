/*
 * Holds the smart-cast adjustment values as bindable properties with built-in defaults, for
 * example a slide position of 4, a delay of 90 and a range of 19. Each setter stores the value and
 * raises OnPropertyChanged from ViewModelBase. Setters do no range check and no comparison with
 * the old value, so assigning the same value still notifies bindings.
 */
using EvlaZo.ViewModel;
using Newtonsoft.Json;
namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// New settings follow the same pattern: a backing field holding the default, and a setter that
    /// calls OnPropertyChanged so bound views update.
    /// </summary>
    public class SmartCastAdjDataModel : ViewModelBase
    {
        private int _skillSlidePosVal = 4;
        public int SkillSlidePosVal
        {
            get { return _skillSlidePosVal; }
            set
            {
                _skillSlidePosVal = value;
                OnPropertyChanged();
            }
        }

        private int _skillSlideDelayVal = 90;
        public int SkillSlideDelayVal
        {
            get { return _skillSlideDelayVal; }
            set
            {
                _skillSlideDelayVal = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Range values are doubles, unlike the int position, delay and centre offsets.
        /// </summary>
        private double _hotKeyRangeVal = 19;
        public double HotKeyRangeVal
        {
            get { return _hotKeyRangeVal; }
            set
            {
                _hotKeyRangeVal = value;
                OnPropertyChanged();
            }
        }

        private int _skillCenterUDVal = 60;
        public int SkillCenterUDVal
        {
            get { return _skillCenterUDVal; }
            set
            {
                _skillCenterUDVal = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The left-right centre offset starts at 0, while the up-down offset starts at 60.
        /// </summary>
        private int _skillCenterLRVal = 0;
        public int SkillCenterLRVal
        {
            get { return _skillCenterLRVal; }
            set
            {
                _skillCenterLRVal = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The up, left-right and down ranges default to 15, 75 and 38, and nothing here ties them
        /// together.
        /// </summary>
        private double _skillUpRanger = 15;
        public double SkillUpRanger
        {
            get { return _skillUpRanger; }
            set
            {
                _skillUpRanger = value;
                OnPropertyChanged();
            }
        }

        private double _skillLeftRightRanger = 75;
        public double SkillLeftRightRanger
        {
            get { return _skillLeftRightRanger; }
            set
            {
                _skillLeftRightRanger = value;
                OnPropertyChanged();
            }
        }

        private double _skillDownRanger = 38;
        public double SkillDownRanger
        {
            get { return _skillDownRanger; }
            set
            {
                _skillDownRanger = value;
                OnPropertyChanged();
            }
        }

        private double _restrictedAreaVal = 2;
        public double RestrictedAreaVal
        {
            get { return _restrictedAreaVal; }
            set
            {
                _restrictedAreaVal = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The only bool setting, on by default; it sits next to RestrictedAreaVal, which defaults
        /// to 2.
        /// </summary>
        private bool _isSkillBackRestrictedArea = true;
        public bool IsSkillBackRestrictedArea
        {
            get { return _isSkillBackRestrictedArea; }
            set
            {
                _isSkillBackRestrictedArea = value;
                OnPropertyChanged();
            }
        }

        private double _mouseCorrSlider = 17;
        public double MouseCorrSlider
        {
            get { return _mouseCorrSlider; }
            set
            {
                _mouseCorrSlider = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to 10 and is separate from the 90 held in SkillSlideDelayVal.
        /// </summary>
        private int _backDelay = 10;
        public int BackDelay
        {
            get { return _backDelay; }
            set
            {
                _backDelay = value;
                OnPropertyChanged();
            }
        }

    }
}
