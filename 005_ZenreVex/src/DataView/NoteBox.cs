/*
 * A rich text box for notes that holds text alongside embedded hand views. Hands arrive by drag
 * and drop or by direct calls to InsertHand, which places a HandView in the document. Once that
 * view has loaded, the box and its page are widened so the widest hand fits. The IsEmpty
 * dependency property is recomputed on key up and in SetDocument, and its change callback forwards
 * to the IsEmptyChanged event. IsDirty is a plain public flag set on drops, key ups and left
 * clicks; nothing here clears it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class NoteBox : RichTextBox
    {
        /// <summary>
        /// Defaults to true, matching a new box with no content; its change callback is what raises
        /// IsEmptyChanged.
        /// </summary>
        public static readonly DependencyProperty IsEmptyProperty = DependencyProperty.Register(
            nameof(IsEmpty), typeof(bool), typeof(NoteBox), new PropertyMetadata(true, NoteBox_OnIsEmptyChanged));


        /// <summary>
        /// Player whose nickname each inserted HandView shows, looked up with Hand.FindPlayer; if
        /// the hand has no such player the nickname passed is null.
        /// </summary>
        public static readonly DependencyProperty PlayerInFocusProperty = DependencyProperty.Register(
            nameof(PlayerInFocus), typeof(PlayerAliasKey), typeof(NoteBox), new PropertyMetadata(default(PlayerAliasKey)));


        /// <summary>
        /// Backing delegate for IsEmptyChanged; the event exposes only add and remove, so outside
        /// code can subscribe but only RaiseIsEmptyChanged invokes it.
        /// </summary>
        private Action<NoteBox> IsEmptyChangedEvent;

        public bool IsDirty;


        public bool IsEmpty
        {
            get => (bool) GetValue(IsEmptyProperty);
            set => SetValue(IsEmptyProperty, value);
        }

        public PlayerAliasKey PlayerInFocus
        {
            get => (PlayerAliasKey) GetValue(PlayerInFocusProperty);
            set => SetValue(PlayerInFocusProperty, value);
        }

        public event Action<NoteBox> IsEmptyChanged
        {
            add => IsEmptyChangedEvent += value;
            remove => IsEmptyChangedEvent -= value;
        }


        private void NoteBox_KeyDown(object sender, KeyEventArgs e)
        {
        }


        /// <summary>
        /// Returns the first paragraph in the document, creating and appending an empty one if
        /// there is none, so callers always get a paragraph to add inlines to; reading this
        /// property can therefore change the document.
        /// </summary>
        public Paragraph RootPar
        {
            get
            {
                var par = Document.Blocks.OfType<Paragraph>().FirstOrDefault();
                if (par == null)
                {
                    par = new Paragraph();
                    Document.Blocks.Add(par);
                }

                return par;
            }
        }

        //Event called when the drag is over
        private void Element_Drop(object sender, DragEventArgs e)
        {
            //Store the datat in a local variable
            var hand = e.GetDragData<Hand>();

            // Drops that carry anything other than a Hand are ignored and do not mark the box
            // dirty.
            if (hand == null)
                return;

            //Create a pointer for the insert position of the dragged text
            var pointer = GetPositionFromPoint(e.GetPosition(this), true).GetNextInsertionPosition(LogicalDirection
                .Forward);

            //We insert our dragged text
            InsertHand(hand, pointer);
            IsDirty = true;
        }

        //Event called when the drag hover the rich text box
        private void Element_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        //Our insert function, it waits for an object (of our draggable type) and an insert pointer
        public void InsertHand(Hand hand, TextPointer pointer)
        {
            // Nothing is inserted, and IsEmpty is left alone, when HandLimiter.Check(2960) returns
            // false.
            if (!HandLimiter.Check(2960))
                return;

            var view = new HandView(hand, hand.FindPlayer(PlayerInFocus)?.Nickname);
            var run = new Run();
            // There are three placements: right after the inline the pointer sits in, at the end
            // of the pointer's paragraph, or at the end of RootPar when there is no pointer or
            // paragraph. The last two add an empty Run and a LineBreak before the view and put the
            // caret in that Run, so typing continues on the line above the hand.
            if (pointer != null && pointer.Paragraph != null)
                if (pointer.Parent is Inline inline)
                    pointer.Paragraph.Inlines.InsertAfter(inline, new InlineUIContainer(view));
                else
                {
                    pointer.Paragraph.Inlines.Add(run);
                    pointer.Paragraph.Inlines.Add(new LineBreak());
                    pointer.Paragraph.Inlines.Add(view);
                    Focus();
                    CaretPosition = run.ContentStart;
                }
            else
            {
                RootPar.Inlines.Add(run);
                RootPar.Inlines.Add(new LineBreak());
                RootPar.Inlines.Add(new InlineUIContainer(view));
                Focus();
                CaretPosition = run.ContentStart;
            }

            // The width adjustment waits until the view has loaded, and the handler unsubscribes
            // itself so it runs once per view.
            view.Loaded += View_Loaded;
            view.MouseEnter += View_MouseEnter;
            // Set directly rather than recomputed, since the document now holds a hand.
            IsEmpty = false;
        }

        private void View_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            var view = (HandView) sender;
            view.Loaded -= View_Loaded;
            AdjustMinWidthToHandViews();
        }


        public void SetCaretAfterFirstBlock()
        {
            // Focus is queued on the dispatcher at Input priority, so it may take effect after the
            // caret has already been moved below.
            DispatcherHelper.Invoke(() => Focus(), DispatcherPriority.Input);
            CaretPosition = Document.Blocks.FirstBlock.Cast<Paragraph>().Inlines.FirstInline.ContentEnd;
        }

        public void SetCaretBeforeFirstBlock()
        {
            DispatcherHelper.Invoke(() => Focus(), DispatcherPriority.Input);

            // Unlike SetCaretAfterFirstBlock, this copes with a first block that is not a
            // paragraph, leaving the caret unchanged, and with an empty paragraph, placing the
            // caret at its content start.
            Paragraph par = null;
            if (Document.Blocks.FirstBlock is Paragraph paragraph)
            {
                par = paragraph;
            }

            if (par != null)
            {
                if (par.Inlines.FirstInline != null)
                {
                    CaretPosition = par.Inlines.FirstInline.ElementStart;
                }
                else
                {
                    CaretPosition = par.ContentStart;
                }
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Emptiness is recomputed after every key release, and any key counts as an edit.
            IsEmpty = Document.IsEmpty(2);
            IsDirty = true;
        }

        public void AdjustMinWidthToHandViews()
        {
            // The measuring below runs only when HandLimiter.Check(2964) returns false.
            if (!HandLimiter.Check(2964))
            {
                foreach (var ui in RootPar.Inlines.OfType<InlineUIContainer>().Where(x => x.Child is HandView))
                {
                    var hand = ((HandView) ui.Child);
                    // Measuring with unlimited space gives each view its natural width. MinWidth
                    // only grows, to the widest view plus 15; for example, views 300 and 420 wide
                    // with MinWidth 0 give 435.
                    hand.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                    MinWidth = Math.Max(MinWidth, hand.DesiredSize.Width + 15);
                }

                Document.MinPageWidth = MinWidth;

                // A NaN page width means none has been set yet, so it takes MinWidth; otherwise it
                // is only raised, never shrunk.
                if (double.IsNaN(Document.PageWidth))
                    Document.PageWidth = MinWidth;
                else
                    Document.PageWidth = Math.Max(MinWidth, Document.PageWidth);

                // Keeps MaxPageWidth from falling below the new MinPageWidth.
                Document.MaxPageWidth = Math.Max(Document.MaxPageWidth, Document.MinPageWidth);
            }
        }

        public void RaiseIsEmptyChanged()
        {
            IsEmptyChangedEvent?.Invoke(this);
        }

        private static void NoteBox_OnIsEmptyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != e.OldValue)
                (sender as NoteBox)?.RaiseIsEmptyChanged();
        }

        /// <summary>
        /// Runs the same test that feeds IsEmpty, but only returns the result, without updating the
        /// property or raising the event.
        /// </summary>
        public bool GetIsEmpty()
        {
            return Document.IsEmpty(2);
        }

        /// <summary>
        /// Swaps in the document and syncs IsEmpty to it, which raises IsEmptyChanged if the state
        /// flips; returns the same document.
        /// </summary>
        public FlowDocument SetDocument(FlowDocument doc)
        {
            Document = doc;
            IsEmpty = doc.IsEmpty(2);
            return doc;
        }

        private void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsDirty = true;
        }
    }
}
