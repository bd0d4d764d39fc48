/*
 * A linear cost expression with one coefficient per SlotAssignment in a shared list, plus a
 * constant term. It can be cloned, added, scaled, and evaluated against each assignment's
 * GetWeight().
 */
#nullable disable

using System.Collections.Generic;

internal sealed class LinearExpression
{
    private IList<SlotAssignment> TimberMaterials;
    private double[] _quantities;
    private double _fixedCost;

    public LinearExpression(IList<SlotAssignment> timberMaterials)
    {
        _quantities        = new double[timberMaterials.Count];
        TimberMaterials    = timberMaterials;
        _fixedCost         = 0;
    }

    /// <summary>
    /// Returns the internal array itself, so any writes to it change this expression.
    /// </summary>
    public double[] GetCoefficients()
    {
        return _quantities;
    }

    public double GetConstant()
    {
        return _fixedCost;
    }

    public void SetConstant(double fixedCost)
    {
        _fixedCost = fixedCost;
    }

    /// <summary>
    /// The clone shares the same SlotAssignment list but gets its own coefficient array, so later
    /// Add or Scale calls on either expression leave the other unchanged.
    /// </summary>
    internal LinearExpression Clone()
    {
        LinearExpression linearExpression = new LinearExpression(TimberMaterials);

        for (int i = 0; i < _quantities.Length; i++)
        {
            linearExpression._quantities[i] = _quantities[i];
        }

        linearExpression._fixedCost = _fixedCost;

        return linearExpression;
    }

    /// <summary>
    /// Works index by index over this expression's length, so the other expression must have at
    /// least as many coefficients, which holds when both were built on the same list.
    /// </summary>
    internal void Add(LinearExpression reportPipeMaterial)
    {
        for (int i = 0; i < _quantities.Length; i++)
        {
            _quantities[i] += reportPipeMaterial._quantities[i];
        }

        _fixedCost += reportPipeMaterial._fixedCost;
    }

    /// <summary>
    /// Multiplies every coefficient and the constant, e.g. coefficients [2, 3] and constant 10
    /// scaled by 0.5 give [1, 1.5] and 5.
    /// </summary>
    internal void Scale(double number)
    {
        for (int i = 0; i < _quantities.Length; i++)
        {
            _quantities[i] *= number;
        }

        _fixedCost *= number;
    }

    /// <summary>
    /// Returns the constant plus each coefficient times its assignment's weight, e.g. constant 10,
    /// coefficients [2, 3] and weights [1.5, 4] give 10 + 3 + 12 = 25.
    /// </summary>
    internal double Evaluate()
    {
        double totalPrice = _fixedCost;

        for (int i = 0; i < _quantities.Length; i++)
        {
            totalPrice += _quantities[i] * TimberMaterials[i].GetWeight();
        }

        return totalPrice;
    }
}
