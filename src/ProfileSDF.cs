using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's profiles, kept in Profiles.sdf in the player's folder: a tag "profile.NAME" a
/// profile and "selectedProfile" the current one. With no file yet, the first profile is the
/// player's name, selected, and saved.
/// </summary>
public class ProfileSDF
{
	private readonly Dictionary<string, SDF.SdfTag> tags;

	public ProfileSDF()
	{
		string path = Path.Combine(Application.persistentDataPath, "Profiles.sdf");
		if (File.Exists(path))
		{
			using (FileStream fs = File.OpenRead(path))
			{
				tags = SDF.SdfReader.Read(fs);
			}
			return;
		}
		tags = new Dictionary<string, SDF.SdfTag>
		{
			{ "selectedProfile", new SDF.SdfString("selectedProfile", Environment.UserName) },
			{ "profile." + Environment.UserName, new SDF.SdfBool("profile." + Environment.UserName, true) },
		};
		Directory.CreateDirectory(Application.persistentDataPath);
		using (FileStream fs = File.Create(path))
		{
			SDF.SdfWriter.Write(fs, tags);
		}
	}

	public string GetSelectedProfile()
	{
		return tags.TryGetValue("selectedProfile", out SDF.SdfTag tag) ? (string)tag.Value : null;
	}

	public string[] GetProfiles()
	{
		return tags.Keys.Where(k => k.StartsWith("profile.")).Select(k => k.Substring(8)).ToArray();
	}
}
