/*
 * Holds a single static, mutable danger level that any code can read or write.
 */
namespace Redshift.levelgen {
public static class DynamicLevelVars {
    public static int dangerLevel;
}
}
