/*
 * Completes once the stored predicate returns true; it is called again on every IsDone check.
 */
using System;

namespace Quarelio.Unity
{
	public class EsWaitUntil : EsYieldExpression
	{
		private Func<bool> _predicate;

		public EsWaitUntil(Func<bool> predicate)
        {
			_predicate = predicate;
        }

		public override bool IsDone()
		{
			return _predicate.Invoke();
		}
	}
}
