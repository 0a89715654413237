/// <summary>
/// UpdateLayer groups updates by game, background or UI.
/// </summary>
public enum UpdateLayer {GAME, BACKGROUND, UI};
