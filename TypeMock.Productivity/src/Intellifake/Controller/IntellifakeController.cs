/*
 * Drives argument suggestions in the editor. When the IDE reports an opportunity, it checks that
 * the caret sits in an empty argument of a call inside a test method with at least one suggestion,
 * then shows or moves a tooltip. Clicking the tooltip opens the suggestion list, or picks the
 * suggestion directly when there is only one. A selection hides the tooltip and has
 * CodeInsertionManager generate code at the current caret state. Exceptions in these UI paths are
 * logged through TMTrace, not rethrown.
 */
using System;
using System.Linq;
using TypeMock.Productivity.Common.ExtensionMethods.Common;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Common.Synchronization;
using TypeMock.Productivity.Intellifake.Interfaces;
using TypeMock.Productivity.Intellifake.Model;
using TypeMock.Productivity.Logging;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace TypeMock.Productivity.Intellifake.Controller {
	public class IntellifakeController : IIntellifakeController {
		/// <summary>
		/// Tooltip caption used whenever there is not exactly one suggestion.
		/// </summary>
		private const string TOOLTIP_DEFAULT_CAPTION = "Generate Argument";
		private IToolTipDisplay toolTipDisplay;
		private ISuggestionView suggestionDisplay;
		private readonly string commandName;
		private readonly IIDEServices ideService;
		private readonly CodeResolver codeResolver;
		private SuggestionsManager suggestionsManager;
		private readonly ScreenLocationCalculator screenLocationCalculator;
		private CodeInsertionManager codeInsertionManager;

		/// <summary>
		/// codeResolver and ideService must be assigned before InitializeCodeGenerationEngines,
		/// which passes them to SuggestionsManager and CodeInsertionManager.
		/// </summary>
		public IntellifakeController(IToolTipDisplay toolTipDisplay, ISuggestionView suggestionView, string commandName, IIDEServices ideService, CodeGeneratorBase codeGenerator) {

			screenLocationCalculator = new ScreenLocationCalculator();
			InitializeDisplays(toolTipDisplay, suggestionView);
			this.commandName = commandName;
			this.ideService = ideService;
			codeResolver = new CodeResolver();
			InitializeCodeGenerationEngines(codeGenerator);
		}

		private void InitializeCodeGenerationEngines(CodeGeneratorBase codeGenerator) {
			suggestionsManager = new SuggestionsManager(codeResolver);
			codeInsertionManager = new CodeInsertionManager(codeGenerator, ideService);
		}

		/// <summary>
		/// The view handlers are attached here and never detached in this class.
		/// </summary>
		private void InitializeDisplays(IToolTipDisplay toolTipDisplay, ISuggestionView suggestionView) {
			this.toolTipDisplay = toolTipDisplay;
			toolTipDisplay.ToolTipActivated += OnToolTipClicked;
			suggestionDisplay = suggestionView;
			suggestionDisplay.SuggestionSelected += OnSuggestionSelected;
			suggestionDisplay.EscapeKeyPressed += OnSuggestionViewEscapeKeyPressed;
		}

		private void OnSuggestionViewEscapeKeyPressed(object sender, EventArgs e) {
			toolTipDisplay.Hide();
		}

		private void OnToolTipClicked(object sender, EventArgs args) {
			var codeState = ideService.GetCodeStateForCaretLocation();
			ShowSuggestions(codeState);
		}

		internal void OnSuggestionSelected(object sender, SuggestionSelectedEventArgs args) {
			toolTipDisplay.Hide();
			GenerateSuggestionCode(args);
		}

		private void GenerateSuggestionCode(SuggestionSelectedEventArgs args) {
			try {
				// The code state is fetched again at selection time, so insertion uses the caret's
				// position as it is now, not as it was when the list opened.
				var codeState = ideService.GetCodeStateForCaretLocation();
				codeInsertionManager.GenerateSuggestionCode(args.SelectedSuggestion, codeState);
			} catch (Exception e) {
				TMTrace.WriteLine(e.ToString());
			}
		}

		public void OnShowSuggestionOpportunity(ICodeState codeState) {
			ShowTooltipIfInFakeableContext(codeState);
		}

		private void ShowTooltipIfInFakeableContext(ICodeState codeState) {
			try {
				if (IsInFakeableContext(codeState)) {
					var location = screenLocationCalculator.GetLocationForDisplayAboveCaret(codeState, ideService,
																							toolTipDisplay);
					// A visible tooltip is only moved. A hidden one is shown with the single
					// suggestion's title when there is exactly one, otherwise with the default
					// caption.
					if (!toolTipDisplay.Visible) {
						var shortcut = ideService.GetShortcutKey(commandName);
						var suggestions = suggestionsManager.GetSuggestions(codeState, ideService);
						if (suggestions.HasExactlyOneElement())
							toolTipDisplay.ShowAtLocation(location, suggestions.First().SuggestionTitle, shortcut);
						else
							toolTipDisplay.ShowAtLocation(location, TOOLTIP_DEFAULT_CAPTION, shortcut);
					} else {
						toolTipDisplay.SetScreenLocation(location);
					}
					// After the tooltip is shown or moved, Visual Studio's Edit.ParameterInfo
					// command runs. Its own try block means a failure there is logged without
					// skipping anything else.
					const string command = "Edit.ParameterInfo";
					const string arguments = "";
					try {
						ideService.ExecuteCommand(command, arguments);
					} catch (Exception e) {
						TMTrace.WriteLine("Exception caught when executing intellisense command {0}", e);
					}
				} else {
					toolTipDisplay.Hide();
				}
			} catch (Exception e) {
				TMTrace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// The check order matters. Nothing is offered until the solution's code DOM has loaded.
		/// The current file is synchronized before the expression is extracted, and the active
		/// project is refreshed before suggestions are asked for.
		/// </summary>
		internal bool IsInFakeableContext(ICodeState codeState) {
			if (!SolutionSynchronizer.FinishedLoadingCodeDOM)
				return false;
			
			if (!codeResolver.IsInTestMethod(codeState))
				return false;
			
			SolutionSynchronizer.SynchronizeCurrentCodeFile();
			var currentExpression = codeState.ExtractCurrentExpression();

			if (!currentExpression.IsInMethodArguments)
				return false;
			
			// An argument slot that already holds text gets no suggestions.
			if (currentExpression.DoesCurrentArgumentHaveText())
				return false;

			SolutionSynchronizer.RefreshActiveProject();
			if (!HasAnySuggestion(codeState))
				return false;
			
			return true;
		}

		private bool HasAnySuggestion(ICodeState codeState) {
			return suggestionsManager.GetSuggestions(codeState, ideService).Any();
		}

		public void ShowSuggestions(ICodeState codeState) {
			try {
				if (!IsInFakeableContext(codeState))
					return;
				var suggestions = suggestionsManager.GetSuggestions(codeState, ideService);
				
				// With exactly one suggestion, no list is shown; it is applied as if selected.
				if (suggestions.HasExactlyOneElement()) {
					OnSuggestionSelected(this, new SuggestionSelectedEventArgs(suggestions.First()));
					return;
				}
				ScreenLocation suggestionWindowLocation = CalculateSuggestionWindowLocation(codeState);

				suggestionDisplay.ShowSuggestions(suggestionWindowLocation, suggestions);
			} catch (Exception e) {
				TMTrace.WriteLine(e.ToString());
			}
		}

		private ScreenLocation CalculateSuggestionWindowLocation(ICodeState codeState) {
			ScreenLocation location;
			// 50 is a margin below the list. With a list height of 200 and caret Y of 700, 200 +
			// 700 + 50 = 950; on a screen 900 high that exceeds it, so the list goes above the
			// tooltip.
			if (ShouldShowSuggestionAboveTooltip(codeState, 50)) {
				location = GetLocationAboveTooltip(codeState);
			} else {
				location = GetLocationBelowTooltip(codeState);
			}
			return location;
		}

		private bool ShouldShowSuggestionAboveTooltip(ICodeState codeState, int offsetFromBottom) {
			return (suggestionDisplay.Height + codeState.GetLocationInEditorWindow().Y + offsetFromBottom) >
				   ideService.GetScreenHeight();
		}

		private ScreenLocation GetLocationAboveTooltip(ICodeState codeState) {
			var locationForTooltip = screenLocationCalculator.GetLocationForDisplayAboveCaret(codeState, ideService, toolTipDisplay);
			// The list's bottom edge meets the tooltip's top, so Y is the tooltip's Y minus the
			// list height.
			var YCoordinate = locationForTooltip.Y - suggestionDisplay.Height;

			return new ScreenLocation(locationForTooltip.X, YCoordinate);
		}

		private ScreenLocation GetLocationBelowTooltip(ICodeState codeState) {
			// The position comes from the caret's editor location and the code window's line
			// height.
			var location = codeState.GetLocationInEditorWindow();
			var lineHeight = ideService.CodeWindowLineHeight;
			return ScreenLocationCalculator.GetLocationAboveCurrentLine(location, lineHeight);
		}

		/// <summary>
		/// Hides the tooltip only; the suggestion list is left as it is.
		/// </summary>
		public void EscapeWasCalled() {
			if (toolTipDisplay != null)
				toolTipDisplay.Hide();
		}

		/// <summary>
		/// Hides whichever of the two views is visible.
		/// </summary>
		public void RepositionViews(ICodeState codeState) {
			if (toolTipDisplay.Visible)
				toolTipDisplay.Hide();
			if (suggestionDisplay.Visible)
				suggestionDisplay.Hide();
		}
	}
}
