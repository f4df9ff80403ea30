/*
 * Prism event with a Hand payload; the marked hands list drops matching hands when published.
 */
using ZenreVex.ParseAndProcess;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.MarkedHands
{
    public class HandUnmarked : CompositePresentationEvent<Hand>
    {
        
    }
}
