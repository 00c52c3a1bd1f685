/// <summary>
/// The ads config the server gives: 0 none, 1 normal, 2 crazy.
/// </summary>
public enum AdsType
{
	None,
	Normal,
	Crazy,
}
