// Physics layers the scripts compare with a GameObject's layer.
public enum LayerEnum
{
	MechColliderGunner = 17,	// a mech's controller touching an object on it sends the object OnPlayerHit
}
