/// <summary>
/// UpdateLayer groups updates by game, background or UI; UpdateType sets which loop or rate drives
/// an update.
/// </summary>
public enum UpdateLayer {GAME, BACKGROUND, UI};
public enum UpdateType {CONSTANT, FIXED, SLOW, LATE};
