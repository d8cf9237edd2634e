/*
 * Lists, creates and loads profiles as subfolders of the profiles directory in the program folder,
 * and keeps the loaded one in CurrentProfile for the view models to read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DesertPaintCodex.Services;

/// <summary>
/// Profiles are the folders under profiles/ in the program's folder.
/// </summary>
public static class ProfileManager {
	public static PlayerProfile? CurrentProfile { get; private set; }

	private static string ProfilesFolder => Path.Combine(SettingsService.ProgramFolder, "profiles");

	public static List<string> GetProfileNames() =>
		Directory.Exists(ProfilesFolder)
			? Directory.GetDirectories(ProfilesFolder).Select(d => Path.GetFileName(d)!).OrderBy(n => n).ToList()
			: new List<string>();

	public static bool HasProfile(string name) => Directory.Exists(Path.Combine(ProfilesFolder, name));

	public static void CreateProfile(string name) => Directory.CreateDirectory(Path.Combine(ProfilesFolder, name));

	public static void LoadProfile(string name) {
		var profile = new PlayerProfile(name, Path.Combine(ProfilesFolder, name));
		// Load runs before CurrentProfile changes, so a load that throws keeps the previous
		// profile current.
		profile.Load();
		CurrentProfile = profile;
	}
}
