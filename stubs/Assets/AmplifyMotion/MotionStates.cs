// Amplify Motion stand-in: the object kinds and the skinned-mesh motion state (skinning is not rebuilt).
namespace AmplifyMotion
{
	public enum ObjectMotionType
	{
		Rigid,
		Skinned
	}

	internal class SkinnedMotionState : MotionState
	{
		public SkinnedMotionState(AmplifyMotionCamera owner, AmplifyMotionObjectBase obj)
			: base(owner, obj)
		{
		}

		internal override void StepCommand(bool resetAccumTime)
		{
		}
	}
}
