/*
 * Prints the lines around input line number point: a fixed-size queue keeps the latest lines, BELL
 * placeholders mark empty slots, and the window is printed once the following lines arrive or
 * input ends.
 */
using System;
using System.Collections.Generic;

namespace Atnd {
	class Standard_input {
		private const string BELL = "\u0007";
		private const string EMPTY = "";
		private const string GAP = " ";
		
		Queue<string> ring = new Queue<string> ();
		int after;
		int point;
		int ring_count;

		public Standard_input (int a, int before, int p) {
			after = a;
			point = p;
			// One slot per context line plus the point line; before 1 and after 2 give 4 slots.
			ring_count = before + 1 + after;
		}

		private void prepareRing() {
			ring.Clear ();
			for (int a = 0; a < ring_count; a++) {
				ring.Enqueue (BELL);
			}
		}

		private void showRing() {
			foreach (string e in ring) {
				if (BELL.CompareTo (e) != 0) {
					Console.WriteLine (e);
				}
			}
		}

		public bool standard_input_output() {
			bool is_trigger_on = false;
			bool show_done = false;
			int lines_read = 0;
			int pattern_matched = 0;
			string s = EMPTY;
			prepareRing ();

			if (after > 0) {
				int lines_read_after = 0;
				while (null != (s = Console.ReadLine ())) {
					ring.Dequeue ();
					ring.Enqueue (s);
					if (is_trigger_on) {
						lines_read_after++;
						if (lines_read_after >= after) {
							showRing ();
							prepareRing ();
							show_done = true;
							lines_read_after = 0;
							is_trigger_on = false;
						}
					}
					lines_read++;
					if (lines_read == point) {
						is_trigger_on = true;
						pattern_matched++;
					}
				}
			} else { // after is 0
				while (null != (s = Console.ReadLine ())) {
					ring.Dequeue ();
					ring.Enqueue (s);
					lines_read++;
					if (lines_read == point) {
						is_trigger_on = true;
						pattern_matched++;
						showRing ();
						prepareRing ();
						show_done = true;
					}
				}
			}
			// Input ended before all after lines arrived, so the partial window is printed.
			if (is_trigger_on) {
				if (!show_done) {
					showRing ();
					show_done = true;
				}
			} else {
				is_trigger_on = (pattern_matched > 0) ? true : false;
			}
			// True exactly when line point was read.
			return is_trigger_on;
		}
	}
}
