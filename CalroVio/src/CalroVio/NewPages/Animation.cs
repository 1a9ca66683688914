namespace CalroVio.NewPages;

/// <summary>
/// Обобщение состояния некоторого свойства объекта в зависимости от времени.
/// </summary>
public interface IAnimation
{
    /// <summary>
    /// Значение свойства объекта в заданный момент времени.
    /// </summary>
    /// <param name="time">Время, прошедшее с начала анимации</param>
    double GetValue(TimeSpan time);
}

/// <summary>
/// Обобщение анимации конечной продолжительности.
/// </summary>
public interface IFiniteAnimation : IAnimation
{
    /// <summary>
    /// Длительность анимации.
    /// </summary>
    TimeSpan Duration { get; }
}
