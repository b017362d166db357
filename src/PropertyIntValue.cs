/// <summary>
/// Integer stat built like the float one: a clamped base plus a linked chain of bonus nodes, which
/// is summed into the final value after every change. Here a VALUE bonus counts as a percentage of
/// the base, and the result is truncated to an int.
/// </summary>
public class PropertyIntValue : PropertyValue<int>
{
    public PropertyIntValue()
    {
    }

    public PropertyIntValue(int value) : base(value)
    {
        m_cValue = value;
        // The final value mirrors the base until a bonus is linked.
        m_cFinalValue = value;
    }

    public override bool Increment(int dt)
    {
        base.Increment(dt);
        m_cValue = m_cValue + dt;
        // A max of zero disables the cap. With a max of 50 and a base of 48, Increment(5) gives
        // 50.
        if (m_cMaxValue != 0)
        {
            if (m_cMaxValue < m_cValue)
            {
                m_cValue = m_cMaxValue;
            }
        }
        Calculation();
        return true;
    }

    public override bool Increment()
    {
        base.Increment();
        m_cValue = m_cValue + 1;
        if (m_cMaxValue != 0)
        {
            if (m_cMaxValue < m_cValue)
            {
                m_cValue = m_cMaxValue;
            }
        }
        Calculation();
        return true;
    }

    public override bool Decrement(int dt)
    {
        base.Decrement(dt);
        m_cValue = m_cValue - dt;
        // A min of zero disables the floor. A base of 3 with Decrement(5) and a min of 0 gives -2.
        if (m_cMinValue != 0)
        {
            if (m_cMinValue > m_cValue)
            {
                m_cValue = m_cMinValue;
            }
        }
        Calculation();
        return true;
    }

    public override bool Decrement()
    {
        base.Decrement();
        m_cValue = m_cValue - 1;
        if (m_cMinValue != 0)
        {
            if (m_cMinValue > m_cValue)
            {
                m_cValue = m_cMinValue;
            }
        }
        Calculation();
        return true;
    }

    public override PropertyValue<int> AddValue(int value)
    {
        PropertyIntValue data = new PropertyIntValue( value );
        data.m_eValueType = PropertyValueType.VALUE;
        return this.AddValue(data);
    }

    public override PropertyValue<int> AddValue(PropertyValue<int> value)
    {
        // The passed node is retyped in place and becomes part of this chain, so a node should not
        // be shared between two stats.
        PropertyIntValue data = ((PropertyIntValue)value);
        data.m_eValueType = PropertyValueType.VALUE;
        return this.Add( data );
    }

    public override PropertyValue<int> AddRate(int value)
    {
        PropertyIntValue data = new PropertyIntValue( value );
        data.m_eValueType = PropertyValueType.RATE;
        return this.Add( data );
    }

    public override PropertyValue<int> AddRate(PropertyValue<int> value)
    {
        PropertyIntValue data = ((PropertyIntValue)value);
        data.m_eValueType = PropertyValueType.RATE;
        return this.Add( data );
    }

    protected override PropertyValue<int> Add(PropertyValue<int> value)
    {
        // Appending after GetLeaf keeps the bonuses in insertion order. Calculation then sums them
        // in that order.
        PropertyIntValue data = (PropertyIntValue)this.GetLeaf();
        data.m_cNext = value;
        ((PropertyIntValue)value).m_cPrev = data;
        Calculation();
        return value;
    }

    protected override void Calculation()
    {
        m_cFinalValue = m_cValue;
        // The walk starts after this node, so only Calculation on the head node produces the full
        // total.
        PropertyIntValue list = (PropertyIntValue)(m_cNext);
        while (list != null)
        {
            switch (list.m_eValueType)
            {
                case PropertyValueType.RATE:
                    {
                        // A RATE node adds its value as a flat amount.
                        m_cFinalValue += list.m_cValue;
                    }
                    break;

                case PropertyValueType.VALUE:
                    {
                        // A VALUE node adds that percentage of the base, truncated. Base 200 with
                        // VALUE 15 adds 30. Base 7 with VALUE 10 gives 0.7, which adds 0.
                        m_cFinalValue += (int)(list.m_cValue * 0.01f * m_cValue);
                    } 
                    break;
            }
            list = (PropertyIntValue)(list.m_cNext);
        }
    }
}
