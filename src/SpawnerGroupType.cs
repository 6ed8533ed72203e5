/*
 * Integer constants, 0 and 1, that label the two spawner group kinds.
 */
namespace NORDEREN {
	class SpawnerGroupType {
		public const int PLAYER = 0;
		public const int FLY = 1;
	}
}
