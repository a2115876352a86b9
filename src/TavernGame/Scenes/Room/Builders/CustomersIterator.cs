/*
 * Wraps a sequence for enumeration, copying its items into a list at construction so later changes
 * to the source don't affect iteration.
 */
using System.Collections;
using System.Collections.Generic;

namespace TavernGame.Scenes.Room.Builders {
	internal class CustomersIterator<T> : IEnumerable<T> {
		readonly List<T> _customerGroups;

		public CustomersIterator(IEnumerable<T> groupsData) {
			_customerGroups = new List<T>(groupsData);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public IEnumerator<T> GetEnumerator() {
			return _customerGroups.GetEnumerator();
		}
	}
}
