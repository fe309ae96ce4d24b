/*
 * Plain pair of a Name and a Value string, with no behaviour.
 */
namespace EvlaZo.ViewModel.Data
{
    class LangsComboBoxData
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
