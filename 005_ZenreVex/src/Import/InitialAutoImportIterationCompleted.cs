/*
 * Prism aggregator event whose payload is an int.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
	public class InitialAutoImportIterationCompleted : CompositePresentationEvent<int>
	{
	}
}
