/*
 * Evaluates a space-separated infix expression of numbers, + - * / and parentheses with a value
 * stack and an operator stack, applying each operator as soon as precedence allows.
 */
using System.Collections.Generic;
using System.Globalization;

public class Formula
{
	public static double Compute(string expression)
	{
		Stack<double> values = new Stack<double>();
		Stack<string> ops = new Stack<string>();
		// Tokens must be separated by spaces, so "(2+3)" is one token and fails in double.Parse.
		foreach (string token in expression.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			if (token == "(")
			{
				ops.Push(token);
			}
			else if (token == ")")
			{
				while (ops.Peek() != "(")
				{
					Apply(values, ops.Pop());
				}
				ops.Pop();
			}
			else if (token == "+" || token == "-" || token == "*" || token == "/")
			{
				// Using ">=" makes equal-priority operators left-associative: for "8 - 3 - 2", 8 -
				// 3 = 5 is applied first, giving 3.
				while (ops.Count > 0 && ops.Peek() != "(" && Priority(ops.Peek()) >= Priority(token))
				{
					Apply(values, ops.Pop());
				}
				ops.Push(token);
			}
			else
			{
				values.Push(double.Parse(token, CultureInfo.InvariantCulture));
			}
		}
		while (ops.Count > 0)
		{
			Apply(values, ops.Pop());
		}
		return values.Pop();
	}

	private static int Priority(string op)
	{
		return (op == "*" || op == "/") ? 2 : 1;
	}

	private static void Apply(Stack<double> values, string op)
	{
		double right = values.Pop();
		double left = values.Pop();
		switch (op)
		{
			case "+": values.Push(left + right); break;
			case "-": values.Push(left - right); break;
			case "*": values.Push(left * right); break;
			case "/": values.Push(left / right); break;
		}
	}
}
