// UMA stand-in: an avatar's data; Dirty asks for a rebuild, which is done on the next frame and told through OnCharacterCreated (the first time) and OnCharacterUpdated.
using System;
using UnityEngine;

namespace UMA
{
	public class UMAData : MonoBehaviour
	{
		public class UMARecipe
		{
			public string raceName;

			/// <summary>A copy of the recipe (the preview's avatar gets its own).</summary>
			public UMARecipe Mirror()
			{
				return new UMARecipe { raceName = raceName };
			}
		}

		public UMARecipe umaRecipe = new UMARecipe();

		public UMAGeneratorBase umaGenerator;

		public bool isDirty;

		private bool created;

		public event Action<UMAData> OnCharacterUpdated;

		public event Action<UMAData> OnCharacterCreated;

		public void Dirty(bool _updateBody, bool _updateCutoutMask, bool _updateAtlas)
		{
			isDirty = true;
		}

		protected void Update()
		{
			if (!isDirty)
			{
				return;
			}
			isDirty = false;
			if (!created)
			{
				created = true;
				OnCharacterCreated?.Invoke(this);
			}
			OnCharacterUpdated?.Invoke(this);
		}
	}
}
