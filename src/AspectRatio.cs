/// <summary>
/// Lists three fixed width-to-height screen proportions a value can name.
/// </summary>
public enum AspectRatio
{
	Aspect3by2,
	Aspect16by9,
	Aspect16by10
}
