/// <summary>
/// Sums the steering behaviours of a manager
/// </summary>
public interface IVehicle<T>
{
    T myManager { get; }
}
