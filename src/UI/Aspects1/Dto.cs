/*
 * Base for grid rows, with IsExists recording whether the row is already stored in the database.
 */
namespace TallaNix.UI.Aspects1;

public class Dto
{
    public bool IsExists { get; private set; }

    public void SetExistsValue(bool isExists)
    {
        IsExists = isExists;
    }

    public void SetAsNew()
    {
        IsExists = false;
    }

    public void SetAsExists()
    {
        IsExists = true;
    }
}
