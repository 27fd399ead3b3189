/*
 * Holds one placard type row, with its SVG icon and a PNG copy that Complete derives for display.
 */
using System;

namespace TallaNix.UI.Aspects1
{
    public class PlacardTypeDto : Dto
    {
        public static readonly int GroundId = 1;
        public static readonly int GapId = 2;

        public int Id { get; set; }

        public string Name { get; set; }

        public TmPlacardAction? Action { get; set; }

        public byte[] Icon { get; set; }

        public int Priority { get; set; }

        public byte[] PngIcon { get; set; }

        /// <summary>
        /// Complete must run after Icon changes, or PngIcon keeps showing the previous image.
        /// </summary>
        public void Complete()
        {
            PngIcon = GraphicsUtil.GetPngFromSvg(Icon);
        }

        public override string ToString()
        {
            return $"ID={Id}";
        }
    }
}
