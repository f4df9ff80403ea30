/*
 * Keeps the sequence of received hand frames, wrapping each one in a HandStateFrame that later
 * collects the actions and possible actions extracted from it. HandleReceivedFrame appends each
 * new frame and shifts the old current frame into PreviousFrame.
 */
using CalsaLiaLive;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    public class HandStateFrame
    {
        public HandFrame HandFrame;
        /// <summary>
        /// Starts empty, and AddExtractedAction refuses nulls.
        /// </summary>
        public List<ILiveAction> ExtractedActions = new List<ILiveAction>();
        public PossibleHandActionsSet ExtractedPossibleActions;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddExtractedAction(ILiveAction action)
        {
            if (action == null) throw new ArgumentNullException("action");
            ExtractedActions.Add(action);
        }
    }

    public class HandStateFramesSet
    {
        /// <summary>
        /// Not created here, so it must be assigned before the first HandleReceivedFrame call.
        /// </summary>
        public List<HandStateFrame> Frames;
        public HandStateFrame PreviousFrame { get; private set; }
        public HandStateFrame CurrentFrame { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandStateFrame HandleReceivedFrame(HandFrame handFrame)
        {
            if (handFrame == null) throw new ArgumentNullException("handFrame");
            // The old current frame must be saved before it is replaced; on the first call
            // PreviousFrame becomes null.
            PreviousFrame = CurrentFrame;
            CurrentFrame = new HandStateFrame {HandFrame = handFrame};
            Frames.Add(CurrentFrame);
            return CurrentFrame;
        }
    }
}
