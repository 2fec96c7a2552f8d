/*
 * Connects a CaretWatcher on the DTE to the Intellifake controller. A caret change builds a code
 * state for the reported location and offers it as a suggestion opportunity, a mouse scroll builds
 * a state at the current caret to reposition views, and Escape is passed straight through. The
 * watcher is created and subscribed in the constructor, and Dispose unsubscribes it and then
 * disposes it.
 */
using System;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Intellifake.Interfaces;
using EnvDTE80;

namespace TypeMock.Productivity.Events
{
  class EventManager : IDisposable
  {
    readonly IIntellifakeController intellifakeController;
    readonly ICodeStateFactory codeStateFactory;
    readonly CaretWatcher caretWatcher;

    public EventManager(DTE2 applicationObject, IIntellifakeController intellifakeController, ICodeStateFactory codeStateFactory)
    {
      this.intellifakeController = intellifakeController;
      this.codeStateFactory = codeStateFactory;

      caretWatcher = new CaretWatcher(applicationObject);
      InitializeEvents();
    }

    /// <summary>
    /// The handlers are added with +=, so calling this again after the constructor subscribes each
    /// handler a second time and every event is then handled twice.
    /// </summary>
    public void InitializeEvents()
    {
      caretWatcher.CaretChanged += OnCaretChanged;
      caretWatcher.EscapeClicked += OnEscapeWasCalled;
      caretWatcher.MouseScrolled += OnMouseScrolled;
    }

    void OnMouseScrolled(object sender, EventArgs e)
    {
      RepositionViews();
    }

    void RepositionViews()
    {
      // A scroll event carries no location, so the factory builds the state from wherever the
      // caret currently is.
      ICodeState codeState = codeStateFactory.CreateForCaretLocation();
      intellifakeController.RepositionViews(codeState);
    }

    void OnCaretChanged(object sender, CaretChangedEventArgs args)
    {
      HandleCaretChange(args);
    }

    void HandleCaretChange(CaretChangedEventArgs args)
    {
      // Uses the location the watcher captured when the caret changed, not a fresh reading of the
      // caret.
      ICodeState codeState = codeStateFactory.CreateForSpecificLocation(args.Location);
      intellifakeController.OnShowSuggestionOpportunity(codeState);
    }

    void OnEscapeWasCalled(object sender, EventArgs e)
    {
      intellifakeController.EscapeWasCalled();
    }

    /// <summary>
    /// Unsubscribes, then disposes the watcher so the editor panes are released.
    /// </summary>
    public void Dispose()
    {
      caretWatcher.CaretChanged -= OnCaretChanged;
      caretWatcher.EscapeClicked -= OnEscapeWasCalled;
      caretWatcher.MouseScrolled -= OnMouseScrolled;
      caretWatcher.Dispose();
    }
  }
}
