using System;
using UnityEngine;
using System.Linq;

[System.Serializable]
public abstract class QuestCondition_Template{


    #region campos
    [SerializeField]
    int _ID; // identificador desempeña un papel mucho más profundo
    [SerializeField]
    string _uniqueID;
    [SerializeField]
    string _Type;
    [SerializeField]
    public bool isConditionNotRequiredCondition; //Si es TRUE se ignorará a la hora de calcular la completitud de la quest
    [SerializeField]
    public bool isConditionResetOnSessionStart; //Si es TRUE se resetea al principio de la sesión
    [SerializeField]
    public bool isConditionResetOnSessionFinish; //Si es TRUE se resetea al final de la sesión
    [SerializeField]
    public bool isConditionValidateOnSessionStart; //Si es TRUE se valida la condición al empezar una sesión
    [SerializeField]
    public bool isConditionValidateOnBeforeSessionFinish; //Si es TRUE se valida un momento antes de terminar una sesión
    [SerializeField]
    public bool isConditionValidateOnAfterSessionFinish; //Si es TRUE se valida un momento despues de terminar una sesión
    [SerializeField]
    public bool isConditionValidateOnMenuLevelsLoad; //Si es TRUE se valida al crear la pantalla de niveles del menu
    [SerializeField]
    public bool isConditionValidateOnMenuLoad; //Si es TRUE se valida al crear la pantalla principal del menu
    [SerializeField]
    public bool isConditionHidden; //Si es TRUE sus hijos no se mostrarán en la pantalla de quests

    //condition logic
    [SerializeField]
    public bool isConditionHasPriority; //Indicate if a condition of the same type has priority else the behaviour of the manage of conditions will be more open.
    [SerializeField]
    public bool isConditionDontValidateOnAddQuest;
    [SerializeField]
    public bool isConditionRevalidable;
    [SerializeField]
    public bool isConditionHasProgress;
    [SerializeField]
    public bool isConditionHasInterface;

    [NonSerialized]
    Quest _Quest;
    [SerializeField]
    string _Title_Key;
    [SerializeField]
    string _Desc_Key;
    [SerializeField]
    int _Parameter1;
    [SerializeField]
    int _Parameter2;
    [SerializeField]
    bool _isCompleted;
    #endregion
    #region comportamiento abstracto
    protected abstract bool Validate_Condition(ValidateParameters parameters);
    #endregion
    #region constructores
    public QuestCondition_Template(){
        BehaviourParameters();
        this._isCompleted = false; 
        this._Parameter1=0;
        this._Parameter2=0;
        this._Type = string.Empty;
        this._ID=0;
    }
    public QuestCondition_Template(int id, string type, Quest quest, string titlekey, string desckey, int parameter1, int parameter2){
        BehaviourParameters();
        this._isCompleted = false;
        this._Quest = quest;
        this._ID = id;
        this._Type = type;
        this._Parameter1 = parameter1;
        this._Parameter2 = parameter2; 
        this._Title_Key=titlekey;
        this._Desc_Key = desckey;
    }
    public QuestCondition_Template(QuestCondition_Template q){
        BehaviourParameters();
        this._isCompleted = q._isCompleted;
        this._ID = q._ID;
        this._Type = q._Type;
        this._Parameter1 = q._Parameter1;
        this._Parameter2 = q._Parameter2;
        this._Quest = q._Quest;
        this._Desc_Key = q.Desc_Key;
        this._Title_Key = q.Title_Key;
    }
    #endregion
 
    public virtual void BehaviourParameters(){
        
    }

    public int ID{get{return this._ID;}} 

    public string UniqueID{ 
        get { return _uniqueID;} 
        set{  _uniqueID = value; }
    }
    public string Type{get{return this._Type;}}

    public Quest MyQuest{get{ return this._Quest; }}
    public string Title_Key{get{ return _Title_Key; }}
    public string Desc_Key{get{ return _Desc_Key; }}
    public int Parameter1{get { return _Parameter1; }}
    public int Parameter2{get { return _Parameter2; }}
    public void _Re_Set_Parameters(int par1, int par2){ _Parameter1 = par1; _Parameter2 = par2; }

    public bool isCompleted{get{ return _isCompleted; }}
    #region utility patron para el patron observer
    /// <summary>
    /// Del File que quieras suscribirte, escribes en cualquier momento nameQuestCompleted += this.callbackCompletedQuest;
    /// Y alli en el otro evento, al completarse implementas que quieres que pase.
    /// </summary>
    public event Action<QuestCondition> OnConditionCompleted
        {
            add
            {
                if(_OnConditionCompleted != null && _OnConditionCompleted.GetInvocationList().Contains(value))
                {
                    return;
                }
                _OnConditionCompleted+=value;
            }

            remove
            {
                if(_OnConditionCompleted == null)
                {
                    return;
                }
                if(!_OnConditionCompleted.GetInvocationList().Contains(value))
                {
                    return;
                }
                    
                _OnConditionCompleted-=value;
            }
        }
        public void NullOnConditionCompleted()
        {
            _OnConditionCompleted = null;
        }
  
        private Action<QuestCondition> _OnConditionCompleted;


        public event Action<QuestCondition> OnConditionDecompleted
        {
            add
            {
                if(_OnConditionDeCompleted != null && _OnConditionDeCompleted.GetInvocationList().Contains(value))
                {
                    return;
                }
                _OnConditionDeCompleted+=value;
            }

            remove
            {
                if(_OnConditionDeCompleted == null)
                {
                    return;
                }

                if(!_OnConditionDeCompleted.GetInvocationList().Contains(value))
                {
                    return;
                }
                    
                _OnConditionDeCompleted-=value;
            }
        }
        public void NullOnConditionDeCompleted()
        {
            _OnConditionDeCompleted = null;
        }

        private Action<QuestCondition> _OnConditionDeCompleted;
    #endregion
    #region metodos 




    public virtual void SET_QuestCondition( int id,string uniqueID, string type, Quest quest, string titlekey, string desckey, int parameter1, int parameter2){
        this._uniqueID = uniqueID;
        this._ID = id;
        this._Quest = quest;
        this._Type = type;
        this._Title_Key=titlekey;
        this._Desc_Key = desckey;
        this._Parameter1 = parameter1;
        this._Parameter2 = parameter2;
    }
        public void Validate(ValidateParameters parameters) { // wrapper que en base a condition logic triggerea la validacion y el evento correspondiente 

            Trace.Log("QM: Validando Condición => "+ this.Type+"("+this.ID+")");

            if(this.isConditionRevalidable== false && this._isCompleted){ // Si es revalidables siempre será tratada , si no se acabaron para siempre
                return;
            }

            if(this.isConditionHasPriority== false && ! this.MyQuest.ArePriorityConditionsCompleted() ){ // Si no es prioritario y todavia no se han validado las prioritarias se finalizara
                return; 
            }

            if(this.MyQuest.isCompleted){ 
                this._isCompleted = true; 
            }

            if(this.Validate_Condition(parameters)){ // Si es valida esta condicion
                this._isCompleted = true;
                if(_OnConditionCompleted!=null){
                    _OnConditionCompleted(this as QuestCondition);
                }
            }else if(!this.MyQuest.isCompleted){ // si no es valida tambien notificamos (salvo con la quest ya completada). 
                this._isCompleted = false; // Decimos que esta incompleta . 
                if(_OnConditionDeCompleted!=null){
                    _OnConditionDeCompleted(this as QuestCondition);
                }
            }
        }
        /// <summary>
        /// Similar to the previous, but only the event is not invoked when quest is completed (coherence level) 
        /// </summary>
        public void ValidateNoEvent(ValidateParameters parameters) {
            if(_isCompleted == true){
                return;
            }
            if(this.Validate_Condition(parameters)){
                _isCompleted = true;
            }
        }


        /// <summary>
        /// Este metodo seran utilizados para eventos externos, como compra en tienda, recibir rush etc...
        /// </summary>
        public void Validate_NoParameter() {
                ValidateParameters vp = QuestManager_Template.i.GetParametersOfType(_Type)();
                Validate(vp);
        }


        /// <summary>
        /// Resetea esa condicion a incompleta. Interesante para condiciones acumulativas en el tiempo.
        /// </summary>
        public virtual void ResetCondition(){
            _isCompleted = false;

        }


        public void SetMyParentQuest(Quest quest){
            this._Quest = quest;
        }
        #endregion
}
