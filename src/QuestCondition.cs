/*
 * Defines quest conditions: an abstract base that adds progress getters and a progress-change
 * event to QuestCondition_Template, plus concrete conditions that each override
 * Validate_Condition. Each subclass sets its behaviour flags in BehaviourParameters and reads only
 * the ValidateParameters fields it cares about. It updates its own serialized progress and, for
 * most of them, returns true once that progress reaches Parameter1. The getters expose current
 * progress against Parameter1, and OnProgressChange lets listeners hear about partial progress.
 * ResetCondition overrides clear the local counters before calling the base reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public abstract class QuestCondition : QuestCondition_Template
{

    public QuestCondition()
    {

    }

    public QuestCondition(QuestCondition q) : base(q)
    {

    }

    /// <summary>
    /// Base defaults report zero progress against a target of Parameter1. Subclasses that track
    /// progress override the current getters, and a few also override the float pair.
    /// </summary>
    public virtual int GetIntCurrent()
    {
        return 0;
    }

    public virtual int GetIntMax()
    {
        return this.Parameter1;
    }

    public virtual float GetFloatCurrent()
    {
        return 0;
    }

    public virtual float GetFloatMax()
    {
        return this.Parameter1;
    }

    /// <summary>
    /// Raised with the condition itself as argument. Subclasses raise it after a validation that
    /// did not complete, so listeners can refresh a partial progress display.
    /// </summary>
    public event ConditionProgressHandler OnProgressChange;

    /// <summary>
    /// The null check makes a call with no subscribers do nothing instead of throwing.
    /// </summary>
    protected void FireOnProgressChange()
    {
        if (OnProgressChange != null)
            OnProgressChange(this);
    }

}

#region OLD CONDITIONS

/// <summary>
/// Progress here is the last absolute value reported in ParameterInt1, not a running total, so a
/// lower report lowers it. With Parameter1 = 30, a report of 25 stores 25 and returns false; a
/// later report of 31 stores 31 and completes. This class has no ResetCondition override, so
/// progress keeps its last reported value through a reset.
/// </summary>
[Serializable]
public class QuestCondition_Stars : QuestCondition {
    [SerializeField]
    private int progress = 0;


    public QuestCondition_Stars() {
    }

    public override void BehaviourParameters() {
        this.isConditionValidateOnMenuLevelsLoad = true;
        this.isConditionHasProgress = true;
    }

    public override int GetIntCurrent() {
        return progress;
    }

    public override int GetIntMax() {
        return this.Parameter1;
    }

    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        this.progress = parameters.ParameterInt1;
        if (parameters.ParameterInt1 >= this.Parameter1) {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }
        return false;
    }

}

/// <summary>
/// Same rule as the star condition, applied to a reported amount: progress is replaced on every
/// call and completion is ParameterInt1 &gt;= Parameter1. No progress event is raised.
/// </summary>
[Serializable]
public class QuestCondition_Money : QuestCondition {
    [SerializeField]
    private int progress = 0;


    public QuestCondition_Money() {
    }

    public override void BehaviourParameters() {
        this.isConditionValidateOnMenuLevelsLoad = true;
        this.isConditionHasProgress = true;
    }

    public override int GetIntCurrent() {
        return progress;
    }

    public override int GetIntMax() {
        return this.Parameter1;
    }

    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        this.progress = parameters.ParameterInt1;
        if (parameters.ParameterInt1 >= this.Parameter1) {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }
        return false;
    }

}

[Serializable]
public class QuestCondition_Levels : QuestCondition
{
    [SerializeField]
    private int CurrentProgress = 0;

    public QuestCondition_Levels()
    {

    }

    public override void BehaviourParameters()
    {
        this.isConditionValidateOnSessionStart = true; //Valida cuando empieza el nivel
        this.isConditionHasProgress = true;
    }

    public override int GetIntMax()
    {
        return this.Parameter1;
    }

    public override int GetIntCurrent()
    {
        return CurrentProgress;
    }

    /// <summary>
    /// Calls with ParameterBool1 false return before anything changes. Otherwise ParameterInt1
    /// replaces the stored progress, as in the star condition, and an incomplete result raises
    /// OnProgressChange.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        if (parameters.ParameterBool1 == false)
            return false;
        
        this.CurrentProgress = parameters.ParameterInt1;

        if (this.CurrentProgress >= this.Parameter1)
        {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        if(parameters.ParameterBool1)
            FireOnProgressChange();

        return false;

        
    }

    public override void ResetCondition()
    {
        CurrentProgress = 0;
        base.ResetCondition();
    }

}

/// <summary>
/// Counts one step for each validation whose ParameterBool1 is true. A call with it false still
/// compares the stored count, so it can report completion when Parameter1 is already reached, or is
/// 0.
/// </summary>
[Serializable]
public class QuestCondition_Flash : QuestCondition
{

    [SerializeField]
    private int CurrentProgress = 0;

    public QuestCondition_Flash()
    {
    }

    public override void BehaviourParameters()
    {
        this.isConditionDontValidateOnAddQuest = true;
        this.isConditionHasProgress = true;
    }

    public override int GetIntCurrent()
    {
        return CurrentProgress;
    }

    public override int GetIntMax()
    {
        return this.Parameter1;
    }

    /// <summary>
    /// With Parameter1 = 3, three calls with ParameterBool1 true give counts of 1, 2 and 3, and the
    /// third call returns true. The event is raised only on calls that added a step.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        if (parameters.ParameterBool1)
        {
            this.CurrentProgress++;
        }

        if (this.CurrentProgress >= this.Parameter1)
        {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        if(parameters.ParameterBool1)
            FireOnProgressChange();

        return false;
    }

    public override void ResetCondition()
    {
        CurrentProgress = 0;
        base.ResetCondition();
    }

}

/// <summary>
/// Same counting rule as QuestCondition_Flash: one step per call with ParameterBool1 true, and the
/// event is raised only on those steps.
/// </summary>
[Serializable]
public class QuestCondition_SuperFlash : QuestCondition
{

    [SerializeField]
    private int CurrentProgress = 0;

    public QuestCondition_SuperFlash()
    {
    }

    public override void BehaviourParameters()
    {
        this.isConditionDontValidateOnAddQuest = true;
        this.isConditionHasProgress = true;
    }

    public override int GetIntMax()
    {
        return this.Parameter1;
    }

    public override int GetIntCurrent()
    {
        return CurrentProgress;
    }

    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        if (parameters.ParameterBool1)
        {
            this.CurrentProgress++;
        }

        if (this.CurrentProgress >= this.Parameter1)
        {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        if(parameters.ParameterBool1)
            FireOnProgressChange();

        return false;
    }

    public override void ResetCondition()
    {
        CurrentProgress = 0;
        base.ResetCondition();
    }

}

/// <summary>
/// Same counting rule as QuestCondition_Flash, with the same flags set.
/// </summary>
[Serializable]
public class QuestCondition_Hidden : QuestCondition
{

    [SerializeField]
    private int CurrentProgress = 0;

    public QuestCondition_Hidden()
    {

    }

    public override void BehaviourParameters()
    {
        this.isConditionDontValidateOnAddQuest = true;
        this.isConditionHasProgress = true;
    }

    public override int GetIntCurrent()
    {
        return CurrentProgress;
    }

    public override int GetIntMax()
    {
        return this.Parameter1;
    }

    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        if (parameters.ParameterBool1)
        {
            this.CurrentProgress++;
        }

        if (this.CurrentProgress >= this.Parameter1)
        {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        if(parameters.ParameterBool1)
            FireOnProgressChange();

        return false;
    }

    public override void ResetCondition()
    {
        CurrentProgress = 0;
        base.ResetCondition();
    }

}


[Serializable]
public class QuestCondition_Tile : QuestCondition
{
    [SerializeField]
    private int CurrentProgress = 0;

    public QuestCondition_Tile()
    {

    }

    public override void BehaviourParameters()
    {
        this.isConditionValidateOnBeforeSessionFinish = true;
        this.isConditionHasProgress = true;
    }

    public override int GetIntMax()
    {
        return this.Parameter1;
    }

    public override int GetIntCurrent()
    {
        return CurrentProgress;
    }

    /// <summary>
    /// A zero ParameterInt1 keeps the previous progress instead of clearing it. Completion is
    /// judged on the incoming value, not the stored one, and it also needs ParameterBool1. With
    /// Parameter1 = 10, Int1 = 12 with Bool1 false stores 12 but returns false; the same call with
    /// Bool1 true completes. No progress event is raised and no reset override exists.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        if (parameters.ParameterInt1 != 0)
            this.CurrentProgress = parameters.ParameterInt1;

        if (parameters.ParameterInt1 >= this.Parameter1 && parameters.ParameterBool1)
        {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        return false;

    }

}

[Serializable]
public class QuestCondition_Hint : QuestCondition {
    [SerializeField]
    private int CurrentProgress = 0;

    public QuestCondition_Hint() {

    }

    public override void BehaviourParameters() {
        this.isConditionHasProgress = true;
    }

    public override int GetIntCurrent() {
        return CurrentProgress;
    }

    public override int GetIntMax() {
        return this.Parameter1;
    }

    /// <summary>
    /// Ignores every field of the parameters, so each validation call counts as one. The caller
    /// must validate only when the counted action happened. No progress event is raised.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        this.CurrentProgress++;
        if (this.CurrentProgress >= this.Parameter1)
        {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        return false;
    }

    public override void ResetCondition()
    {
        this.CurrentProgress = 0;
        base.ResetCondition();
    }

}

/// <summary>
/// Pass-through condition with no progress of its own: it completes on the first call whose
/// ParameterBool1 is true and otherwise returns false.
/// </summary>
[Serializable]
public class QuestCondition_Share : QuestCondition
{

    public QuestCondition_Share()
    {
    }

    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        if (parameters.ParameterBool1)
        {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        return false;
    }

}

/// <summary>
/// Same pass-through rule as QuestCondition_Share.
/// </summary>
[Serializable]
public class QuestCondition_Shop : QuestCondition
{

    public QuestCondition_Shop()
    {
    }

    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        if (parameters.ParameterBool1)
        {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        return false;
    }

}

[Serializable]
public class QuestCondition_NoHintLevels : QuestCondition {

    [SerializeField]
    public int CurrentProgress = 0;

    public override void BehaviourParameters() {
        this.isConditionValidateOnBeforeSessionFinish = true;
        this.isConditionHasProgress = true;
        this.isConditionDontValidateOnAddQuest = true;
    }

    public override int GetIntMax() {
        return this.Parameter1;
    }

    public override int GetIntCurrent() {
        return this.CurrentProgress;
    }

    /// <summary>
    /// The float pair simply converts the integer count and target, for displays that use the float
    /// getters.
    /// </summary>
    public override float GetFloatMax() {
        return this.Parameter1;
    }

    public override float GetFloatCurrent() {
        return this.CurrentProgress;
    }

    /// <summary>
    /// Counts a call only when ParameterBool1 is true and ParameterBool2 is false. Unlike the
    /// counters above, it raises OnProgressChange on every incomplete call, even one that counted
    /// nothing.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters) {
        if (parameters.ParameterBool1 && !parameters.ParameterBool2) {
            this.CurrentProgress++;
        }

        if (this.CurrentProgress >= this.Parameter1) {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        FireOnProgressChange();

        return false;
    }

    public override void ResetCondition() {
        this.CurrentProgress = 0;
        base.ResetCondition();
    }

}

#endregion

#region NEW CONDITIONS


/// <summary>
/// Serializable map from ParameterString1 keys to per-key counts. Both multi-key conditions below
/// use it.
/// </summary>
[Serializable]
public class QuestCondition_twoLanguageLevelsDic : SerializableDictionary<string, int> {

}

class IntEqualityComparer : IEqualityComparer<int> {

    public bool Equals(int x, int y) { return x == y; }
    public int GetHashCode(int obj) { return base.GetHashCode() + obj; }
}

[Serializable]
public class QuestCondition_2LanguageLevels : QuestCondition {

    [SerializeField]
    private QuestCondition_twoLanguageLevelsDic dic;

    public QuestCondition_2LanguageLevels() {
    }

    public override void BehaviourParameters() {
        this.isConditionValidateOnBeforeSessionFinish = true;
        this.isConditionHasProgress = true;
        this.isConditionDontValidateOnAddQuest = true;
    }

    /// <summary>
    /// Because the list is sorted ascending, every later entry is at least list[i]. The inner loop
    /// therefore succeeds for each i that has at least ValidationByLanguage - 1 entries after it,
    /// and the last such i wins. The result is the second-largest count, or 0 when fewer than two
    /// keys exist. For counts 3, 5, 1, sorted to 1, 3, 5: i = 0 sets 1, i = 1 sets 3, i = 2 is
    /// skipped, giving 3.
    /// </summary>
    public int CurrentProgress {
        get {
            // Creates the map on first read so later validations have something to add to.
            if (this.dic == null) {
                this.dic = new QuestCondition_twoLanguageLevelsDic();
                return 0; //se inicia progreso en 0
            } 

            var list = dic.Values.OrderBy(x => x).ToList();

            int result;

            //ahora validamos las minimas 2 que tenemos registradas, excluyendo la mayor aunque ya este registrada, o no.
            
            int ValidationByLanguage = 2; // 2 Because Quest is for 2 language

            result = 0;
            for (int i = 0; i < list.Count; i++) {

                int CuantosLenguajesTienenMinimo = 0;

                if (i < list.Count - 1) { //si no estoy en el ultimo nivel
                    for (int jj = (i + 1); jj < list.Count; jj++) {
                        if (list[jj] >= list[i])//Validamos cuantos lenguajes tienen minimo mi nivel
                            CuantosLenguajesTienenMinimo++;
                        if (CuantosLenguajesTienenMinimo >= ValidationByLanguage - 1) {//Pudimos encontrar minimo un lenguaje (ValidationByLanguage - 1) más que tenga minimo mi lvl (PUES SOY EL LEVEL MINIMO)
                            result = list[i];
                            break;
                        }
                    }
                }

            }

            return result;
        }
    }

    public override int GetIntMax() {
        return this.Parameter1;
    }

    /// <summary>
    /// Once completed, progress is pinned at Parameter1, so a display shows it full whatever the
    /// map now yields.
    /// </summary>
    public override int GetIntCurrent() {
        if (this.isCompleted) {
            return this.Parameter1;
        } 
        return this.CurrentProgress;
    }

    public override float GetFloatMax() {
        return this.Parameter1;
    }

    public override float GetFloatCurrent() {
        if (this.isCompleted) {
            return this.Parameter1;
        } 
        return this.CurrentProgress;
    }

    /// <summary>
    /// Each call with ParameterBool1 true adds one to the count for key ParameterString1, starting
    /// a new key at 1. Progress is then recomputed from the whole map, and the event fires on every
    /// incomplete call.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters) {
        if (this.dic == null) {
            this.dic = new QuestCondition_twoLanguageLevelsDic();
        }
        if (parameters.ParameterBool1) {
            if (dic.ContainsKey(parameters.ParameterString1) == false) {
                dic.Add(parameters.ParameterString1, 1);
            } else {
                dic[parameters.ParameterString1] += 1;
            }
        }


        if (this.CurrentProgress >= this.Parameter1) {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        FireOnProgressChange();

        return false;
    }

    /// <summary>
    /// Replaces the map instead of clearing it, which drops all per-key counts.
    /// </summary>
    public override void ResetCondition() {
        this.dic = new QuestCondition_twoLanguageLevelsDic();
        base.ResetCondition();
    }

}

[Serializable]
public class QuestCondition_3LanguageLevels : QuestCondition {

    [SerializeField]
    private QuestCondition_twoLanguageLevelsDic dic;

    public QuestCondition_3LanguageLevels() {
    }

    public override void BehaviourParameters() {
        this.isConditionValidateOnBeforeSessionFinish = true;
        this.isConditionHasProgress = true;
        this.isConditionDontValidateOnAddQuest = true;
    }

    /// <summary>
    /// Same selection as the two-key condition but with ValidationByLanguage = 3, so it yields the
    /// third-largest count. For counts 1, 3, 5, only i = 0 has two entries after it, giving 1. With
    /// only two keys it returns 0.
    /// </summary>
    public int CurrentProgress {
        get {
            if (this.dic == null) {
                this.dic = new QuestCondition_twoLanguageLevelsDic();
                return 0; //se inicia progreso en 0
            }

            var list = dic.Values.OrderBy(x => x).ToList();

            int result;

            //ahora validamos las minimas 3 que tenemos registradas, excluyendo la mayor aunque ya este registrada, o no.

            int ValidationByLanguage = 3; // 3 Because Quest is for 3 language

            result = 0;
            for (int i = 0; i < list.Count; i++) {

                int CuantosLenguajesTienenMinimo = 0;

                if (i < list.Count - 1) { //si no estoy en el ultimo nivel
                    for (int jj = (i + 1); jj < list.Count; jj++) {
                        if (list[jj] >= list[i])//Validamos cuantos lenguajes tienen minimo mi nivel
                            CuantosLenguajesTienenMinimo++;
                        if (CuantosLenguajesTienenMinimo >= ValidationByLanguage - 1) {//Pudimos encontrar minimo un lenguaje (ValidationByLanguage - 1) más que tenga minimo mi lvl (PUES SOY EL LEVEL MINIMO)
                            result = list[i];
                            break;
                        }
                    }
                }

            }

            return result;
        }
    }

    public override int GetIntMax() {
        return this.Parameter1;
    }

    public override int GetIntCurrent() {
        if (this.isCompleted) {
            return this.Parameter1;
        }
        return this.CurrentProgress;
    }

    public override float GetFloatMax() {
        return this.Parameter1;
    }

    public override float GetFloatCurrent() {
        if (this.isCompleted) {
            return this.Parameter1;
        }
        return this.CurrentProgress;
    }

    protected override bool Validate_Condition(ValidateParameters parameters) {
        if (this.dic == null) {
            this.dic = new QuestCondition_twoLanguageLevelsDic();
        }
        if (parameters.ParameterBool1) {
            if (dic.ContainsKey(parameters.ParameterString1) == false) {
                dic.Add(parameters.ParameterString1, 1);
            } else {
                dic[parameters.ParameterString1] += 1;
            }
        }


        if (this.CurrentProgress >= this.Parameter1) {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        FireOnProgressChange();

        return false;
    }

    public override void ResetCondition() {
        this.dic = new QuestCondition_twoLanguageLevelsDic();
        base.ResetCondition();
    }

}

[Serializable]
public class QuestCondition_Play : QuestCondition {
    [SerializeField]
    public int CurrentProgress = 0;
    [SerializeField]
    public int LastDayOfTheYearPlayed = -1;


    public QuestCondition_Play() {

    }

    public override void BehaviourParameters() {
        this.isConditionHasProgress = true;
        this.isConditionValidateOnMenuLoad = true;
    }

    public override int GetIntMax() {
        return this.Parameter1;
    }

    public override int GetIntCurrent() {
        return this.CurrentProgress;
    }

    /// <summary>
    /// Counts at most once per distinct DayOfYear value. LastDayOfTheYearPlayed starts at -1, so
    /// the first call always counts, and repeat calls on the same day add nothing. With Parameter1
    /// = 2: the first day gives 1, another call that day stays at 1, and the next day gives 2 and
    /// completes. The day is stored only on the incomplete path.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters) {

        if (this.LastDayOfTheYearPlayed != System.DateTime.Now.DayOfYear) {
            this.CurrentProgress++;
        }

        if (this.CurrentProgress >= this.Parameter1) {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        this.LastDayOfTheYearPlayed = DateTime.Now.DayOfYear;

        FireOnProgressChange();

        return false;
    }

    public override void ResetCondition() {
        this.CurrentProgress = 0;
        base.ResetCondition();
    }

}

[Serializable]
public class QuestCondition_Rush : QuestCondition, ISerializationCallbackReceiver {
    /// <summary>
    /// Kept out of Unity serialization; the serialization callbacks below mirror it into _horasLong
    /// as DateTime.ToBinary values, which also keep each DateTime's Kind.
    /// </summary>
    [NonSerialized]
    public List<DateTime> HoraDeNivelesPasados;

    [SerializeField]
    public List<long> _horasLong; //Usado para al momento de serializar

    /// <summary>
    /// Copies the source list instead of sharing it, so later validations on the copy leave the
    /// original untouched.
    /// </summary>
    public QuestCondition_Rush(QuestCondition_Rush r) : base(r) {
        this.HoraDeNivelesPasados = new List<DateTime>(r.HoraDeNivelesPasados);
    }

    public QuestCondition_Rush() {
        HoraDeNivelesPasados = new List<DateTime>();
    }

    public override void BehaviourParameters() {
        this.isConditionHasInterface = true;
        this.isConditionHasProgress = true;
        this.isConditionValidateOnBeforeSessionFinish = true; //Valida cuando termina el nivel
    }

    public override int GetIntMax() {
        return this.Parameter1;
    }

    /// <summary>
    /// Progress is the number of completion times currently kept in the 24-hour window, or 0 before
    /// any list exists.
    /// </summary>
    public override int GetIntCurrent() {
        if (HoraDeNivelesPasados == null) {
            return 0;
        } 
        return HoraDeNivelesPasados.Count;
    }


    /// <summary>
    /// Calls with ParameterBool1 false leave the list untouched. Otherwise entries 1440 minutes or
    /// older are pruned, iterating backwards so RemoveAt does not shift entries still to be
    /// visited; then now is added and counted. With Parameter1 = 3, entries 25 h and 2 h old plus
    /// now leave 2 after pruning, so the call returns false.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        if (parameters.ParameterBool1 == false)
        {
            return false;
        } else {
            if (HoraDeNivelesPasados == null) {
                HoraDeNivelesPasados = new List<DateTime>();
            } 

            DateTime now = DateTime.Now;

            for(int i = HoraDeNivelesPasados.Count - 1; i >= 0; i--){
                if ((now - HoraDeNivelesPasados[i]).TotalMinutes >= 1440) { //more than 24 hs
                    HoraDeNivelesPasados.RemoveAt(i);
                }
            }

            HoraDeNivelesPasados.Add(now);
            if (HoraDeNivelesPasados.Count >= this.Parameter1)
            {
                Trace.Log(this.Type + " Condition Cumplida");
                return true;
            }
            FireOnProgressChange();
            return false;
        }
        
    }

    public override void ResetCondition()
    {
        HoraDeNivelesPasados = new List<DateTime>();
        base.ResetCondition();
    }


    
    //ISerializationCallbackReceiver IMPLEMENTS TO Serialize Nullable/Not Serializable datetime data type
    public void OnBeforeSerialize () {
        // Builds a fresh long list each time so removed times cannot linger; a null DateTime list
        // leaves it empty.
        _horasLong = new List<long>();
		if (HoraDeNivelesPasados == null) {
			return;
		}
		for(int i = 0;i<HoraDeNivelesPasados.Count;i++){
            _horasLong.Add(HoraDeNivelesPasados[i].ToBinary());
        }
	}

	/// <summary>
	/// Always replaces the DateTime list, leaving it empty rather than null when no longs were
	/// stored.
	/// </summary>
	public void OnAfterDeserialize () {
        HoraDeNivelesPasados = new List<DateTime>();
		if (_horasLong == null) {
			return;
		}
		for(int i = 0;i<_horasLong.Count;i++){
            HoraDeNivelesPasados.Add(DateTime.FromBinary(_horasLong[i]));
        }
	}
}


public class QuestCondition_HasSwordEquipped : QuestCondition
{

    public QuestCondition_HasSwordEquipped()
    {

    }

    /// <summary>
    /// Marks it hidden, priority and not required. Quest_Template.ValidateMe skips it when deciding
    /// completion, but ArePriorityConditionsCompleted still waits for it.
    /// </summary>
    public override void BehaviourParameters()
    {

        this.isConditionHidden = true;
        this.isConditionHasPriority = true;
        this.isConditionRevalidable = true;
        this.isConditionNotRequiredCondition = true;

    }

    /// <summary>
    /// The result follows ParameterBool1 directly on every call, and either outcome is logged.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        if(parameters.ParameterBool1){
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        Trace.Log(this.Type + " Condition Des-Cumplida");

        return false;
    }

}

[Serializable]
public class QuestCondition_KillEnemies : QuestCondition {

    [SerializeField]
    public int progress = 0;

    public QuestCondition_KillEnemies() {

    }

    public override void BehaviourParameters() {
        this.isConditionHasProgress = true;
        this.isConditionDontValidateOnAddQuest = true;
    }

    public override int GetIntCurrent() {
        return progress;
    }

    public override int GetIntMax() {
        return this.Parameter1;
    }

    /// <summary>
    /// Adds ParameterInt1 to a running total, so a negative value would lower it. The event fires
    /// only when something positive was added. With Parameter1 = 10, adds of 4 and then 7 reach 11
    /// and complete on the second call.
    /// </summary>
    protected override bool Validate_Condition(ValidateParameters parameters)
    {
        this.progress += parameters.ParameterInt1; //Siempre suma

        if (this.progress >= this.Parameter1)
        {
            Trace.Log(this.Type + " Condition Cumplida");
            return true;
        }

        if(parameters.ParameterInt1>0)
            FireOnProgressChange();

        return false;
    }

    public override void ResetCondition()
    {
        this.progress = 0;
        base.ResetCondition();
    }

}


#endregion
