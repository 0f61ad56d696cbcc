/// <summary>
/// Rain drop kinds; ObjectPool uses their int values as entry keys.
/// </summary>
public enum ObjectType
{
    RainDrops1,
    RainDrops1Strong,
    RainDrops2,
    RainDrops2Strong,
    RainDrops3,
    RainDrops3Strong
}
