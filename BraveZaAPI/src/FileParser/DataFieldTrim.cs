/*
 * Names three trimming choices: none, trim the left, or trim the right.
 */
namespace BraveZa.API.FileParser
{
    public enum DataFieldTrim
    {
        Notrim,
        Left,
        Right
    }
}
