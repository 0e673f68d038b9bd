/// <summary>
/// Names the two A/B test groups, A and B.
/// </summary>
public enum ABTestVersion
{
    A,
    B
}
