namespace Common
{
    /// <summary>
    /// A method with no arguments and no result.
    /// </summary>
    public delegate void Action();

    /// <summary>
    /// An event handler whose sender is typed.
    /// </summary>
    public delegate void EventHandler<TSender, TArgs>(TSender sender, TArgs e);

    /// <summary>
    /// An event handler that hands on the element that raised the event first.
    /// </summary>
    public delegate void ForwardedEventHandler<TSender, TElement, TArgs>(TSender sender, TElement element, TArgs e);
}
