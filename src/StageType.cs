public enum StageType {
	MOUNTAINS = 1,
	SUBURBIA = 2,
	FLORIDA = 3,
	DESERT = 4,
	LAS_VEGAS = 5
}
