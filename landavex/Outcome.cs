namespace landavex
{
    public enum OutcomeEvents
    {
        success,
        error
    }

    /// <summary>
    /// Result of a remote call: Element on success, Error otherwise.
    /// </summary>
    public class Outcome<TElement, TError>
    {
        public OutcomeEvents Event { get; set; }
        public TElement Element { get; set; }
        public TError Error { get; set; }
    }
}
