/*
 * Steps of a slide-attack control: attack, slide, release and reset.
 */
namespace EvlaZo.GameHotKey.Model
{
    public enum GameSlideAttackTypes
    {
        ATTACK,
        SLIDE,
        RELEASE,
        RESET
    }
}
