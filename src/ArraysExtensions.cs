/// <summary>
/// Returns true when every arr element lies within its matching inclusive bounds; an empty arr
/// gives true.
/// </summary>
public static class ArraysExtensions
{
  public static bool IsBetween(this float[] arr, float[] minInclusive, float[] maxInclusive)
  {
    for (int i = 0; i < arr.Length; i++)
    {
      if ((arr[i] < minInclusive[i]) || (arr[i] > maxInclusive[i]))
      {
        return false;
      }
    }

    return true;
  }
}
