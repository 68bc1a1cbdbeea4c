//Anything the farm treats as a building (Building implements it)
public interface IBuilding
{
}
