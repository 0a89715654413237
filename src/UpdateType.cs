/// <summary>
/// UpdateType sets which loop or rate drives an update.
/// </summary>
public enum UpdateType {CONSTANT, FIXED, SLOW, LATE};
