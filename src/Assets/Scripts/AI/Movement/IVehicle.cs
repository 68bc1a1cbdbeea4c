/// <summary>
/// Exposes the manager, of type T, that the implementer belongs to.
/// </summary>
public interface IVehicle<T>
{
    T myManager { get; }
}
