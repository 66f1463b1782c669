/// <summary>
/// Requires one read-only bool property, isSingletonObject, on any implementing type.
/// </summary>
interface ISingletonMonoBehaviour {
    bool isSingletonObject { get; }
}
