/*
 * A stat value: a base value with optional bounds (zero means unbounded) and a linked chain of
 * bonus nodes after it; the final value is the base with every bonus applied. The typed classes
 * (PropertyIntValue, PropertyFloatValue) clamp, link and sum; this base keeps the chain and gives
 * the shared defaults: changes report success, a bonus is linked after the last node, and the
 * final value is the base.
 */
public class PropertyValue<T>
{
    public T m_cValue;
    public T m_cFinalValue;
    public T m_cMaxValue;
    public T m_cMinValue;
    public PropertyValueType m_eValueType = PropertyValueType.VALUE;
    public PropertyValue<T> m_cNext;
    public PropertyValue<T> m_cPrev;

    public PropertyValue()
    {
    }

    public PropertyValue(T value)
    {
        m_cValue = value;
        m_cFinalValue = value;
    }

    /// <summary>
    /// The last node of the chain that starts here (this node when nothing is linked).
    /// </summary>
    public PropertyValue<T> GetLeaf()
    {
        PropertyValue<T> node = this;
        while (node.m_cNext != null)
            node = node.m_cNext;
        return node;
    }

    public virtual bool Increment()
    {
        return true;
    }

    public virtual bool Increment(T dt)
    {
        return true;
    }

    public virtual bool Decrement()
    {
        return true;
    }

    public virtual bool Decrement(T dt)
    {
        return true;
    }

    public virtual PropertyValue<T> AddValue(T value)
    {
        PropertyValue<T> node = new PropertyValue<T>(value);
        node.m_eValueType = PropertyValueType.VALUE;
        return Add(node);
    }

    public virtual PropertyValue<T> AddValue(PropertyValue<T> value)
    {
        value.m_eValueType = PropertyValueType.VALUE;
        return Add(value);
    }

    public virtual PropertyValue<T> AddRate(T value)
    {
        PropertyValue<T> node = new PropertyValue<T>(value);
        node.m_eValueType = PropertyValueType.RATE;
        return Add(node);
    }

    public virtual PropertyValue<T> AddRate(PropertyValue<T> value)
    {
        value.m_eValueType = PropertyValueType.RATE;
        return Add(value);
    }

    protected virtual PropertyValue<T> Add(PropertyValue<T> value)
    {
        PropertyValue<T> leaf = GetLeaf();
        leaf.m_cNext = value;
        value.m_cPrev = leaf;
        Calculation();
        return value;
    }

    protected virtual void Calculation()
    {
        m_cFinalValue = m_cValue;
    }
}
