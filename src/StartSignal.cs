/// <summary>
/// Holds no data or behavior; only its type distinguishes it.
/// </summary>
public class StartSignal
{
    public StartSignal(){}
}
