/// <summary>
/// Named by Border's using static; it holds nothing yet.
/// </summary>
public static class PickUp_Support
{
}
