// Stand-in for the Mobage SDK's error object, handed to every onError callback:
// an HTTP-like status code and a human-readable description.

public class MobageError
{
    public int code;
    public string description;

    public MobageError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }

    public override string ToString()
    {
        return "MobageError(" + code + ": " + description + ")";
    }
}
