// Small working replacement for Boo's runtime (Boo.Lang), which NuGet doesn't serve: only the
// string joining that the compiled scripts in src/ call.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string lhs, string rhs)
        {
            return lhs + rhs;
        }

        public static string op_Addition(string lhs, object rhs)
        {
            return lhs + rhs;
        }

        public static string op_Addition(object lhs, string rhs)
        {
            return lhs + rhs;
        }
    }
}
