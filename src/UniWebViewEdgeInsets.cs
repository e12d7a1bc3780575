/*
 * Serializable set of four integer insets with value equality: two instances are equal when all
 * four sides match.
 */
using System;

[Serializable]
public class UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;
    
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
    
    public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        // Object.Equals treats two nulls as equal and one null as unequal, then defers to the
        // override below.
        return System.Object.Equals (inset1, inset2);
    }
    
    public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        return !System.Object.Equals(inset1, inset2);
    }
    
    public override int GetHashCode()
    {
        // Summing the sides keeps equal insets hashing alike, though different insets such as
        // 1,2,0,0 and 3,0,0,0 also collide.
        return (top + left + bottom + right).GetHashCode();
    }
    
    public override bool Equals(System.Object obj)
    {
        
        if ( obj == null || this.GetType () != obj.GetType ())
            return false;
        
        UniWebViewEdgeInsets other = (UniWebViewEdgeInsets)obj;
        return (top == other.top) && (left == other.left) && (bottom == other.bottom) && (right == other.right);
    }
}
