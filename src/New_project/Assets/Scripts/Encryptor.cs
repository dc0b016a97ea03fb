/// <summary>
/// Encodes int and float values by adding 100, and decodes them by subtracting 100, so decodeing
/// undoes create.
/// </summary>
public class Encryptor
{

    public static int create(int value)
    {
        return value + 100;
    }

    public static int decodeing(int value)
    {
        return value - 100;
    }

    public static float create(float value)
    {
        return value + 100;
    }

    public static float decodeing(float value)
    {
        return value - 100;
    }
}
