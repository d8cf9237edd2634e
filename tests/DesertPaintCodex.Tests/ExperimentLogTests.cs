/*
 * Tests the finding of a framed colour swatch in raw screen pixels, and the experiment log. For
 * the log they cover turning an observed colour into a reaction, recording that reaction, and the
 * capture rules. Screen builds synthetic row-major pixel arrays for the swatch tests, and the log
 * tests compare computed reactions with hand-worked colour differences. The recording test also
 * checks that a simulator created before the recording shows the new colour, and that the reaction
 * survives a reload from disk. The last test checks that setting a swatch's colour repaints it
 * exactly once, even when other swatch controls exist.
 */
using System;
using System.Reactive.Linq;
using Avalonia.Controls;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;
using DesertPaintCodex.ViewModels;
using DesertPaintCodex.Views;
using Xunit;
using static DesertPaintCodex.Tests.TestSetup;

namespace DesertPaintCodex.Tests;

public class ExperimentLogTests {
	/// <summary>
	/// Background colour for the synthetic screens, which must differ from both the swatch and the
	/// frame.
	/// </summary>
	private const uint Ground = 0xD9C9A3;

	/// <summary>
	/// A ground with a black frame one game pixel wide around a square swatch, as the Pigment Lab shows it.
	/// </summary>
	private static uint[] Screen(int width, int height, int left, int top, int size, int multiplier, uint color, bool frame = true) {
		// Row-major: the pixel at (x, y) is at index y * width + x.
		var pixels = new uint[width * height];
		Array.Fill(pixels, Ground);
		// Covers the square plus a border one multiplier wide. With left 30, size 40 and
		// multiplier 1, x runs from 29 to 70, the swatch fills 30 to 69, and the frame sits at 29
		// and 70. There are no bounds checks, so callers must leave room.
		for (int y = top - multiplier; y < top + size + multiplier; y++)
			for (int x = left - multiplier; x < left + size + multiplier; x++)
				pixels[y * width + x] = x >= left && x < left + size && y >= top && y < top + size ? color : frame ? 0u : Ground;
		return pixels;
	}

	[Fact]
	public void FindSwatchReadsAFramedSquareAtEachMultiplier() {
		// The swatch is found at both one and two screen pixels per game pixel, with its colour
		// read back exactly.
		Assert.Equal(new PaintColor(0x9C, 0x91, 0x89), ScreenCapture.FindSwatch(Screen(120, 90, 30, 20, 40, 1, 0x9C9189), 120, 90, 1));
		Assert.Equal(new PaintColor(0x12, 0x34, 0x56), ScreenCapture.FindSwatch(Screen(200, 150, 50, 40, 80, 2, 0x123456), 200, 150, 2));
	}

	[Fact]
	public void FindSwatchRejectsNoFrameTooSmallOrBrokenSquare() {
		// The same square without its black frame is not accepted.
		Assert.Null(ScreenCapture.FindSwatch(Screen(120, 90, 30, 20, 40, 1, 0x9C9189, frame: false), 120, 90, 1));
		// A 19-pixel square is rejected where the 40-pixel one at the same spot is accepted.
		Assert.Null(ScreenCapture.FindSwatch(Screen(120, 90, 30, 20, 19, 1, 0x9C9189), 120, 90, 1));
		// A one-pixel frame is not a frame at two screen pixels per game pixel.
		Assert.Null(ScreenCapture.FindSwatch(Screen(200, 150, 50, 40, 80, 1, 0x123456), 200, 150, 2));
		var spotted = Screen(120, 90, 30, 20, 40, 1, 0x9C9189);
		// Changes one pixel inside the square (column 50, row 40) by one in the low byte, which is
		// enough for the square to be rejected.
		spotted[40 * 120 + 50] = 0x9C9188;
		Assert.Null(ScreenCapture.FindSwatch(spotted, 120, 90, 1));
	}

	[Fact]
	public void ObservationGivesReactionAndRecordStoresIt() {
		var profile = NewProfile();
		var vm = new ExperimentLogViewModel { Reagent1 = R("Carrot"), Reagent2 = R("Copper") };
		// Carrot (224,112,32) and Copper (64,192,192) mix to (144,152,112) without a reaction.
		vm.Observe(new PaintColor(156, 145, 137));
		// The reaction is the observed colour minus the plain mix: 156 − 144 = 12, 145 − 152 = −7
		// and 137 − 112 = 25.
		Assert.Equal(new Reaction(12, -7, 25), vm.Reaction);
		Assert.Equal(ClipType.None, vm.ClipFlags);

		// Created before recording, with Copper added before Carrot, the reverse of the log's
		// order.
		var simulator = new SimulatorViewModel();
		simulator.ActiveReagents.Add(R("Copper"));
		simulator.ActiveReagents.Add(R("Carrot"));
		Assert.True(simulator.HasMissingReactions);

		vm.Record.Execute().Subscribe();
		Assert.Equal(new Reaction(12, -7, 25), vm.RecordedReaction);
		// After Record, the existing simulator shows the observed colour, so the reaction reaches
		// it without the simulator doing anything.
		Assert.Equal(new PaintColor(156, 145, 137), simulator.PaintColor);
		// Reloading from the folder shows that Record wrote the reaction to disk, and the pair is
		// found in either order.
		var saved = new PlayerProfile(profile.Name, profile.Folder);
		saved.Load();
		Assert.Equal(new Reaction(12, -7, 25), saved.FindReaction(R("Copper"), R("Carrot")));
	}

	[Fact]
	public void ClippedChannelsAreFlaggedAndCannotBeRecorded() {
		NewProfile();
		var vm = new ExperimentLogViewModel { Reagent1 = R("Red Sand"), Reagent2 = R("Lime") };
		vm.Observe(new PaintColor(255, 0, 30));
		// Red at the top of its range and green at the bottom are both flagged.
		Assert.Equal(ClipType.RedHigh | ClipType.GreenLow, vm.ClipFlags);
		Assert.Equal(new Reaction(111, -16, 6), vm.Reaction);
		// A reaction is still computed, but Record stays disabled; FirstAsync().Wait() reads the
		// command's current CanExecute value.
		Assert.False(vm.Record.CanExecute.FirstAsync().Wait());
	}

	[Fact]
	public void CaptureRefusesTheSameReagentTwiceAndTwoCatalysts() {
		NewProfile();
		// Picking the same reagent twice only sets a message.
		var vm = new ExperimentLogViewModel { Reagent1 = R("Copper"), Reagent2 = R("Copper") };
		vm.Capture.Execute().Subscribe();
		Assert.Contains("two different reagents", vm.Message);
		vm.Reagent1 = R("Lime");
		// Both of these are refused as catalysts, and Reaction stays null after either refused
		// capture.
		vm.Reagent2 = R("Sulfur");
		vm.Capture.Execute().Subscribe();
		Assert.Contains("Two catalysts", vm.Message);
		Assert.Null(vm.Reaction);
	}

	[Fact]
	public void SwatchRepaintsOnceAColourChangeHoweverManySwatchesExist() {
		// Three more swatch controls exist, but only the first one's Border is watched.
		var swatch = new PaintSwatchView();
		for (int i = 0; i < 3; i++) _ = new PaintSwatchView();
		int repaints = 0;
		swatch.FindControl<Border>("ColorSwatch")!.PropertyChanged += (_, e) => {
			if (e.Property == Border.BackgroundProperty) repaints++;
		};
		swatch.Color = new PaintColor(156, 145, 137);
		// A single Color assignment must repaint that swatch once, and no more.
		Assert.Equal(1, repaints);
	}
}
