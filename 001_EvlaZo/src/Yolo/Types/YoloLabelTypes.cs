/*
 * Chooses between Generic and IstanceSeg label kinds.
 */
using EvlaZo.Yolo.Helpers;
using EvlaZo.Yolo.Models;

namespace EvlaZo.Yolo.Types
{
    public enum YoloLabelTypes
    {
        Generic = 0,
        IstanceSeg = 1
    }
}
