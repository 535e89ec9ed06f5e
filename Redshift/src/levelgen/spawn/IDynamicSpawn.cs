/*
 * Contract for a spawn that reports its danger level and spawns from an elapsed time, returning a
 * double.
 */
namespace Redshift.levelgen.spawn {
public interface IDynamicSpawn {
	int GetDangerLevel();
	double Spawn(double elapsed);
}
}
