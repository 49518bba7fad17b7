/*
 * Checks a list of conditions on values read from Memory and passes only when every condition
 * holds; an empty list passes.
 */
using UnityEngine;

public class SetOnConditional : MonoBehaviour {

	[System.Serializable]
	public class ConditionalItem{
		public enum Evaluator{EQ,NEQ,LT,LTE,GT,GTE}
		public string variable;
		public Evaluator eval;
		public string value;
		public bool EvaluatesTo(){
			double loaded = 0;
			double.TryParse(Memory.GetString(variable),out loaded);
			double parsedValue = 0;
			double.TryParse(value,out parsedValue);
			// EQ and NEQ compare the raw strings. The ordered tests compare parsed numbers, and
			// text that fails to parse counts as 0.
			switch(eval){
			case Evaluator.EQ:
				Debug.Log(value +" EQ "+ Memory.GetString(variable));
				return value.Equals(Memory.GetString(variable));
			case Evaluator.NEQ:
				return !value.Equals(Memory.GetString(variable));
			case Evaluator.LT:
				return loaded < parsedValue;
			case Evaluator.LTE:
				return loaded <= parsedValue;
			case Evaluator.GT:
				return loaded > parsedValue;
			case Evaluator.GTE:
				return loaded >= parsedValue;
			}
			return false;
		}
	}
	
	public ConditionalItem[] Conditionals;

	public bool EvaluatesTo(){
		foreach(ConditionalItem c in Conditionals)
			if(!c.EvaluatesTo())
				return false;
		return true;
	}
	
	public virtual bool Check(){
		return EvaluatesTo();
	}
}
