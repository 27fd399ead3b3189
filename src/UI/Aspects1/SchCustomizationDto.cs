/*
 * One customization row edited in the grid; ToString, for example "ID=7", labels the row in the
 * delete prompt.
 */
namespace TallaNix.UI.Aspects1;

public class SchCustomizationDto : Dto
{
    public int Id { get; set; }
    public SchCustomizationId CustomizationId { get; set; }
    public string? Value { get; set; }
    public string? VoltageLevel { get; set; }
    public string? Color { get; set; }

    public override string ToString()
    {
        return $"ID={Id}";
    }
}
