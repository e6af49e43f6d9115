/// <summary>
/// Exposes one read-only flag telling whether the implementing object acts as a singleton.
/// </summary>
internal interface ISingletonMonoBehaviour {
    bool isSingletonObject{ get; }
}
