/// <summary>
/// Creates one TClass on the first read of Instance and returns that same object on every later
/// read.
/// </summary>
public class Singleton<TClass> where TClass : new()
{
    private static TClass s_instance;

    public static TClass Instance
    {
        get
        {
            if (null == s_instance)
            {
                s_instance = new TClass();
            }
            return s_instance;
        }
    }
}
