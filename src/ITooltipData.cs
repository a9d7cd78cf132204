/// <summary>
/// Anything a tooltip can describe.
/// </summary>
public interface ITooltipData
{
}
