/*
 * Enumerates object-pool selection modes, such as original order, random and weighted picks, with
 * no logic.
 */
namespace MoreMountains.Tools
{
    public enum PoolingMethods
    {
        OriginalOrder,
        OriginalOrderSequential,
        RandomBetweenObjects,
        RandomPoolSizeBased,
        RandomPoolWeight,
        AccordToLevellv,
        DownLevelAndWeight
    }
}
