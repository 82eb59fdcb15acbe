/// <summary>
/// Contract for anything that reports an integer rating.
/// </summary>
public interface IHasRating
{
    int getRating();
}
