namespace Dazzle.Logger
{
    /// <summary>
    /// Writes trace messages of one category through System.Diagnostics.Trace.
    /// </summary>
    public class Tracer
    {
        public static readonly Tracer AccountConfig = new Tracer("AccountConfig");

        private readonly string category;

        private Tracer(string category)
        {
            this.category = category;
        }

        public void Trace(string message)
        {
            // The category goes to Trace.WriteLine, whose listeners write it before the message.
            System.Diagnostics.Trace.WriteLine(message, category);
        }
    }
}
