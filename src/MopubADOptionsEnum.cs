/// <summary>
/// Ad timing options: ALWAYS at 0, then once per day, every ten minutes, and if no purchase was
/// made.
/// </summary>
public enum MopubADOptionsEnum
{
    ALWAYS=0x00,
    ONCE_PER_DAY,
    EVERY_TEN_MINS,
    IF_NO_PURCHASE_MADE, 
}
