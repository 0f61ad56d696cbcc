/*
 * Plain data record grouping a stage number with its oni appearance, oni class and tile color
 * settings.
 */
namespace Yumenikki_AoOniMiniGame
{
    public class StageInfo
    {
        public int stage;
        public int oniAppearance;
        public eOniClass oniClass;
        public eTileColor tileColor;
    }
}
