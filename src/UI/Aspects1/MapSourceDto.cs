/*
 * Carries one map source row: its numeric id and its tile URL format string.
 */
namespace TallaNix.UI.Aspects1
{
    public class MapSourceDto : Dto
    {
        public int SourceId { get; set; }

        public string TileUrlFormat { get; set; }

        public override string ToString()
        {
            return $"ID={SourceId}";
        }
    }
}
