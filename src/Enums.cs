/// <summary>
/// Two plain enums, three overflow actions and eight levels, numbered from zero.
/// </summary>
public enum OverflowAction {
    UseEarliestInstantiated,
    GrowPool,
    DenyInstantiation
}

public enum Level {
    CannonCharge, CannonMachine, FlyingMode1, CannonSniper, FlyingMode2, FlyingMode3, Neverland, NeverlandFlight
}
