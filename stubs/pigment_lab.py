#!/usr/bin/env python3
"""Stand-in for the game's Pigment Lab, which these machines lack.

Shows, on a papyrus-coloured ground, a black frame one pixel wide around a 40 x 40 swatch: the
mix of reagents A and B in equal parts (colours from src/Data/ingredients.txt; catalysts add no
colour) plus the pair's reaction from pigment_lab_reactions.txt beside this file, each channel
rounded and clamped to 0..255. Prints the colour it shows.

Usage: pigment_lab.py "Reagent A" "Reagent B"
"""
import math
import os
import sys
import tkinter

HERE = os.path.dirname(os.path.abspath(__file__))


def read_table(path):
    with open(path, encoding="utf-8") as f:
        return [line.strip().split("|") for line in f if line.strip()]


def main():
    a, b = sys.argv[1], sys.argv[2]
    colors = {p[0]: None if p[2] == "catalyst" else tuple(int(v) for v in p[2:5])
              for p in read_table(os.path.join(HERE, "..", "src", "Data", "ingredients.txt"))}
    reaction = (0, 0, 0)
    for p in read_table(os.path.join(HERE, "pigment_lab_reactions.txt")):
        if {p[0], p[1]} == {a, b}:
            reaction = tuple(int(v) for v in p[2:5])
    colored = [colors[name] for name in (a, b) if colors[name] is not None]
    if not colored:
        sys.exit("Two catalysts make no paint.")
    mix = [min(255, max(0, math.floor(sum(c[i] for c in colored) / len(colored) + reaction[i] + 0.5)))
           for i in range(3)]
    shown = "#%02X%02X%02X" % tuple(mix)
    print(f"{a} + {b}: {shown} {mix[0]} {mix[1]} {mix[2]}", flush=True)

    root = tkinter.Tk()
    root.title("Pigment Lab")
    root.geometry("200x160+760+120")
    canvas = tkinter.Canvas(root, width=200, height=160, bg="#D9C9A3", highlightthickness=0)
    canvas.pack()
    canvas.create_rectangle(79, 59, 121, 101, fill="#000000", outline="")
    canvas.create_rectangle(80, 60, 120, 100, fill=shown, outline="")
    root.mainloop()


main()
