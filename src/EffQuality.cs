// Effect quality of the device, picked by MwQualityCheck and held by MaterialImpactManager.currentQuality.
// Ordered: the weapons swap in their low prefabs at 200 or below, projectiles compare with > Medium.
public enum EffQuality
{
	Low = 100,
	Medium = 200,
	High = 300,
}
