/*
 * Prism aggregator event whose payload is an untyped object.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
	public class ManualImportStarted : CompositePresentationEvent<object>
	{
	}
}
