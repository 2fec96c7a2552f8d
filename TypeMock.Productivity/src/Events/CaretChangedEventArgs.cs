/*
 * Event data carrying the caret's new code location, set once in the constructor.
 */
using System;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Events {
	class CaretChangedEventArgs : EventArgs {
		public CaretChangedEventArgs(CodeLocation location) {
			Location = location;
		}

		public CodeLocation Location {
			get; private set;
		}
	}
}
