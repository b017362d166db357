/*
 * Subclass of QTEBevInput that adds nothing; its inherited Clone returns a QTEBevInput.
 */
using UnityEngine;

// 输入用来开始另外一个QTE
public class QTEBevInputStartQte : QTEBevInput
{
    public QTEBevInputStartQte()
    {

    }

}
