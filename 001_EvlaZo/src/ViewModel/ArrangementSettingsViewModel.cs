/*
 * Holds the state of a dialog for choosing how items are arranged: a grid mode with a row count
 * picked from a fixed list and an adaptive flag, and a diagonal mode with start and end
 * coordinates. Every setter stores the value and raises a change notification through the base
 * class. Two commands receive the dialog window as their parameter, one to apply the chosen mode
 * and one to close the window.
 */
using System.Collections.ObjectModel;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.Main;

namespace EvlaZo.ViewModel
{
    public class ArrangementSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Grid mode starts selected and diagonal mode unselected. The two flags are separate
        /// fields, so nothing here clears one when the other is set, and both can be true at once.
        /// </summary>
        private bool _gridArrangeChecked = true;
        public bool GridArrangeChecked
        {
            get
            {
                return _gridArrangeChecked;
            }
            set
            {
                _gridArrangeChecked = value;
                // Notifies without naming a property and without an equality check, so each
                // assignment raises the event even when the value is unchanged.
                OnPropertyChanged("");
            }
        }

        //该下拉选项值为字符串类型
        public ObservableCollection<ArrangeComboBox> _gridArrangeRowShowItems = new ObservableCollection<ArrangeComboBox>(){
                        new ArrangeComboBox(){ID =2,Name = "2" },
                        new ArrangeComboBox(){ID =3,Name="3"},
                        new ArrangeComboBox(){ID =4,Name="4"}};

        /// <summary>
        /// Read-only list of the row counts 2, 3 and 4, where each item's ID is the number and its
        /// Name is the same number as text.
        /// </summary>
        public ObservableCollection<ArrangeComboBox> GridArrangeRowShowItems
        {
            get
            {
                return _gridArrangeRowShowItems;
            }
        }

        /// <summary>
        /// Starts at 2, the ID of the first list item. The setter accepts any int, so values
        /// outside 2 to 4 are not rejected here.
        /// </summary>
        private int _gridArrangeRowShow = 2;
        public int GridArrangeRowShow
        {
            get
            {
                return _gridArrangeRowShow;
            }
            set
            {
                _gridArrangeRowShow = value;
                OnPropertyChanged("");
            }
        }



        private bool _gridArrangeAdaption = false;
        public bool GridArrangeAdaption
        {
            get
            {
                return _gridArrangeAdaption;
            }
            set
            {
                _gridArrangeAdaption = value;
                OnPropertyChanged("");
            }
        }

        private bool _diagonalArrangeChecked = false;
        public bool DiagonalArrangeChecked
        {
            get
            {
                return _diagonalArrangeChecked;
            }
            set
            {
                _diagonalArrangeChecked = value;
                OnPropertyChanged("");
            }
        }

        /// <summary>
        /// The default diagonal runs from (11, 13) to (110, 130). None of the four coordinate
        /// setters checks ranges or that the start lies before the end.
        /// </summary>
        private int _diagonalArrangeStart_X = 11;
        public int DiagonalArrangeStart_X
        {
            get
            {
                return _diagonalArrangeStart_X;
            }
            set
            {
                _diagonalArrangeStart_X = value;
                OnPropertyChanged("");
            }
        }

        private int _diagonalArrangeStart_Y = 13;
        public int DiagonalArrangeStart_Y
        {
            get
            {
                return _diagonalArrangeStart_Y;
            }
            set
            {
                _diagonalArrangeStart_Y = value;
                OnPropertyChanged("");
            }
        }

        private int _diagonalArrangeEnd_X = 110;
        public int DiagonalArrangeEnd_X
        {
            get
            {
                return _diagonalArrangeEnd_X;
            }
            set
            {
                _diagonalArrangeEnd_X = value;
                OnPropertyChanged("");
            }
        }

        private int _diagonalArrangeEnd_Y = 130;
        public int DiagonalArrangeEnd_Y
        {
            get
            {
                return _diagonalArrangeEnd_Y;
            }
            set
            {
                _diagonalArrangeEnd_Y = value;
                OnPropertyChanged("");
            }
        }

        public RelayCommand OkBtnCommand { get; set; }
        public RelayCommand CloseBtnCommand { get; set; }

        /// <summary>
        /// Both commands are built without a can-execute predicate, so they are always enabled.
        /// </summary>
        public ArrangementSettingsViewModel()
        {
            OkBtnCommand = new RelayCommand(ExOkBtnCommand);
            CloseBtnCommand = new RelayCommand(ExCloseBtnCommand);
        }

        private void ExOkBtnCommand(object parm)
        {
            // Acts only when the command parameter is the settings window; null or any other
            // object does nothing.
            if (parm != null && parm is ArrangementSettingsWnd)
            {
                //Grid 排列
                if (GridArrangeChecked)
                {
                }
                //对角排列
                if (DiagonalArrangeChecked)
                {
                }
            }
        }

        private void ExCloseBtnCommand(object parm)
        {
            // The window to close arrives as the command parameter, so the view must pass it. A
            // missing or different parameter makes the click do nothing.
            if (parm != null && parm is ArrangementSettingsWnd)
            {
                (parm as ArrangementSettingsWnd).Close();
            }
        }
    }

    /// <summary>
    /// ID/Name pair that serves as one row-count entry in the grid list.
    /// </summary>
    public class ArrangeComboBox
    {
        public int ID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
    }
}
