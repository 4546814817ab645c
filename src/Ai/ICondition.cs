/*
 * A yes-or-no test of a Context; Controller's berserker check uses it.
 */
namespace Ai
{
    public interface ICondition
    {
        bool IsTrue(Context context);
    }
}
