/*
 * BC hides num1 with new instead of overriding it, so BC.Func2 returns 2 even through an AC
 * reference, while reading num1 through an AC reference gives 1.
 */
using UnityEngine;

public class AC
{
    public int num1 = 1;
    public virtual void Func()
    {
        Debug.Log("Class AC func");
    }
    public virtual int Func2()
    {
        return num1;
    }
}

public class BC:AC
{
    public new int num1 = 2;
    public override void Func()
    {
        Debug.Log("Class BC func");
    }
    public override int Func2()
    {
        return num1;
    }
}
