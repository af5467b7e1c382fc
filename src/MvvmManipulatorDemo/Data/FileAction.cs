/*
 * What opening a data file does with the points already read: OpenFile starts anew, AddFile adds
 * the file's points to them.
 */
namespace MvvmManipulatorDemo.Data
{
    public class FileAction
    {
        public static string OpenFile = "open";
        public static string AddFile = "add";
    }
}
