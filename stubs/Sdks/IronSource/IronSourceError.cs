// Stand-in for the IronSource ads SDK's IronSourceError: passed with a failed show.
public class IronSourceError
{
    private readonly string description;

    public IronSourceError(string description)
    {
        this.description = description;
    }

    public string getDescription()
    {
        return description;
    }
}
