namespace ZenreVex.Common.Controls.AttachedEvents
{
    public delegate void DrawnElementEventHandler(object sender, DrawnElementEventArgs e);
}
