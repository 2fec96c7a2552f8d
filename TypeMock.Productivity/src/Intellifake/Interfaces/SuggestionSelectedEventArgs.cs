/*
 * Event data for a chosen suggestion; the controller hides the tooltip and passes it to code
 * generation.
 */
using System;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace TypeMock.Productivity.Intellifake.Interfaces {
	public class SuggestionSelectedEventArgs : EventArgs {
		public SuggestionSelectedEventArgs(ISuggestionInfo selectedSuggestion) {
			SelectedSuggestion = selectedSuggestion;
		}

		public ISuggestionInfo SelectedSuggestion {
			get; private set;
		}
	}
}
