/// <summary>
/// Float stat made of a base value and a chain of bonus nodes linked after it. Each Increment or
/// Decrement clamps the base and then recomputes the final value by walking that chain. Bonuses are
/// added through AddValue or AddRate, which set the node's type and pass it to Add. Each call
/// returns the linked node, so the caller can keep a handle to it.
/// </summary>
public class PropertyFloatValue : PropertyValue<float>
{
    public PropertyFloatValue()
    {
    }

    public PropertyFloatValue(float value)
        : base(value)
    {
        // The final value starts equal to the base, so it reads correctly before any bonus is
        // linked.
        m_cValue = value;
        m_cFinalValue = value;
    }

    public override bool Increment(float dt)
    {
        base.Increment(dt);
        m_cValue = m_cValue + dt;
        // A max of zero means there is no cap. With a max of 100 and a base of 95, Increment(10)
        // leaves the base at 100.
        if( m_cMaxValue != 0 )
        {
            if( m_cMaxValue < m_cValue )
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

    public override bool Decrement(float dt)
    {
        base.Decrement(dt);
        m_cValue = m_cValue - dt;
        // A min of zero means there is no floor, so the base can drop below zero.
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

    public override PropertyValue<float> AddValue(float value)
    {
        PropertyFloatValue data = new PropertyFloatValue( value );
        data.m_eValueType = PropertyValueType.VALUE;
        return this.AddValue( data );
    }

    public override PropertyValue<float> AddValue(PropertyValue<float> value)
    {
        // The caller's own node has its type overwritten to VALUE, and that same object is the one
        // linked and returned.
        PropertyFloatValue data = ((PropertyFloatValue)value);
        data.m_eValueType = PropertyValueType.VALUE;
        return this.Add( value );
    }

    public override PropertyValue<float> AddRate(float value)
    {
        PropertyFloatValue data = new PropertyFloatValue( value );
        data.m_eValueType = PropertyValueType.RATE;
        return this.Add(data);
    }

    public override PropertyValue<float> AddRate(PropertyValue<float> value)
    {
        PropertyFloatValue data = ((PropertyFloatValue)value);
        data.m_eValueType = PropertyValueType.RATE;
        return this.Add(value);
    }

    protected override PropertyValue<float> Add(PropertyValue<float> value)
    {
        // The new node is linked after the node GetLeaf returns, and then this node's total is
        // recomputed.
        PropertyFloatValue data = (PropertyFloatValue)this.GetLeaf();
        data.m_cNext = value;
        ((PropertyFloatValue)value).m_cPrev = data;
        Calculation();
        return value;
    }

    protected override void Calculation()
    {
        m_cFinalValue = m_cValue;
        // Only the nodes after this one are summed, and each uses its m_cValue, not its own
        // m_cFinalValue.
        PropertyFloatValue list = (PropertyFloatValue)(m_cNext);
        while( list != null )
        {
            switch( list.m_eValueType )
            {
                case PropertyValueType.RATE:
                    {
                        // A RATE node adds its value as a flat amount.
                        m_cFinalValue += list.m_cValue;
                    }
                    break;

                case PropertyValueType.VALUE:
                    {
                        // A VALUE node adds its value times the base. With base 10, VALUE 0.5 and
                        // RATE 3, the result is 10 + 5 + 3 = 18.
                        m_cFinalValue += list.m_cValue * m_cValue;
                    } 
                    break;
            }
            list = (PropertyFloatValue)(list.m_cNext);
        }
    }
}
