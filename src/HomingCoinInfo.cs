/// <summary>
/// Tracks one homing coin by unique index, with flags for whether it is active and whether it has
/// been hit.
/// </summary>
public class HomingCoinInfo
{
	#region constructer

	public int uniqueIndex;
	public bool isActiveItem;
	public bool isHit;

	#endregion

	#region visible in editor methods

	#endregion

	#region init

	#endregion

	#region Editor UI callback

	#endregion

	#region public methods

	#endregion

	#region private methods

	#endregion
}
