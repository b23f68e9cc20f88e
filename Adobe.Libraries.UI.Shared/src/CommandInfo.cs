/*
 * Generic holders that bundle two or three typed inputs into one object; unset properties keep
 * their type's default.
 */
namespace Adobe.Libraries.UI.Shared
{
    public class CommandInfo<TInput1, TInput2>
    {
        public TInput1 Input1 { get; set; }
        public TInput2 Input2 { get; set; }
    }

    /// <summary>
    /// Same as the two-input holder, plus a third settable value.
    /// </summary>
    public class CommandInfo<TInput1, TInput2, TInput3>
    {
        public TInput1 Input1 { get; set; }
        public TInput2 Input2 { get; set; }
        public TInput3 Input3 { get; set; }
    }
}
