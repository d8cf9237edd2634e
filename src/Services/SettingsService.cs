/*
 * Stores integer settings in settings.txt under the user's application-data folder; each Get and
 * each Set rereads the whole file, and Set writes every value back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DesertPaintCodex.Services;

/// <summary>
/// Integer settings under SettingKey's keys, kept as key=value lines in settings.txt.
/// </summary>
public static class SettingsService {
	public static string ProgramFolder =>
		Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "DesertPaintCodex");

	private static string SettingsFile => Path.Combine(ProgramFolder, "settings.txt");

	private static Dictionary<string, int> ReadAll() {
		var values = new Dictionary<string, int>();
		// With no file yet there are no settings, so Get returns each default.
		if (!File.Exists(SettingsFile)) return values;
		foreach (var line in File.ReadAllLines(SettingsFile)) {
			var parts = line.Split('=', 2);
			// Splits at the first = only; lines without one, or with a value that is not an
			// integer, are skipped, and keys are trimmed.
			if (parts.Length == 2 && int.TryParse(parts[1], out int value)) values[parts[0].Trim()] = value;
		}
		return values;
	}

	public static int Get(string key, int defaultValue) => ReadAll().GetValueOrDefault(key, defaultValue);

	public static void Set(string key, int value) {
		var values = ReadAll();
		values[key] = value;
		Directory.CreateDirectory(ProgramFolder);
		File.WriteAllLines(SettingsFile, values.Select(p => $"{p.Key}={p.Value}"));
	}
}
