/*
 * Four enums numbered from zero in declaration order; ColorType ends with NONE at 7, and TutorType
 * ends with MAX_TUTOR at 8.
 */
namespace CookingTaskForce
{
	public enum ColorType
	{
		P,
		G,
		R,
		Y,
		B,
		GRAY,
		SMELL,
		NONE
	}

	public enum MissionType
	{
		MISSION_NONE,
		MISSION_DONOT_DROP,
		MISSION_TIME
	}

	public enum StageType
	{
		kNormal,
		kRanking,
		kTimeLimit
	}

	public enum TutorType
	{
		NONE,
		TUTOR_ALL,
		TUTOR_M,
		TUTOR_M_ALL,
		TUTOR,
		TUTOR_S,
		TUTOR_RESET,
		TUTOR_END,
		MAX_TUTOR
	}
}
