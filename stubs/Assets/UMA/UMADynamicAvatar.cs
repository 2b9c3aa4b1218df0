// UMA stand-in: an avatar built at run time; Initialize gives it its data, UpdateNewRace asks for a build.
using UnityEngine;

namespace UMA
{
	public class UMADynamicAvatar : MonoBehaviour
	{
		public UMAGeneratorBase umaGenerator;

		public UMAData umaData;

		public RuntimeAnimatorController animationController;

		public void Initialize()
		{
			umaData = gameObject.AddComponent<UMAData>();
		}

		public void UpdateNewRace()
		{
			umaData.Dirty(true, true, true);
		}
	}
}
