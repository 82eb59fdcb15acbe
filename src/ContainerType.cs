// Values above 2 are rare containers.
public enum ContainerType
{
    CONTAINER0,
    CONTAINER1,
    CONTAINER2,
    CONTAINER3
}
