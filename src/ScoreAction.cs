/*
 * Five score action kinds; members take default values 0 through 4, Match first.
 */
namespace DorlaRia
{
    public enum ScoreAction
    {
        Match,
        Pop,
        PopCollect,
        Hit,
        Destroy
    }
}
