using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
   #region Singleton
   private static TutorialManager _instance;
   public static TutorialManager instance
   {
      get
      {
         if (_instance == null)
         {
            _instance = (TutorialManager)FindObjectOfType(typeof(TutorialManager));
         }
         return _instance;
      }
      set
      {
         _instance = value;
      }
   }
   /// <summary>
   /// Acceso rápido a la instancia del tutorial manager
   /// </summary>
   public static TutorialManager i
   {
      get
      {
         if (_instance == null)
         {
            _instance = (TutorialManager)FindObjectOfType(typeof(TutorialManager));
         }
         return _instance;
      }
      set
      {
         _instance = value;
      }
   }
   private void ResolveSingleton()
   {
      if (_instance == null)
      {
         instance = this;
      }
   }
   #endregion


   protected virtual void Awake()
   {
      ResolveSingleton();
   }

   #region Tutorialess
   private LevelSession currentSession { get { return GameFlow_Template.i.CurrentSession; } }

   /// <summary>
   /// El tutorial activo en este momento
   /// </summary>
   [HideInInspector]
   public string Tutorial_active = string.Empty;

   /// <summary>
   /// El tutorial activo en este momento dependiendo de la ORIENTACIÓN
   /// </summary>
   [HideInInspector]
   public string real_Tutorial_active
   {
      get
      {
         return Get_real_Tutorial_active(ResolutionChecker.i.ScreenOrientation);
      }
   }

   private string Get_real_Tutorial_active(Orientation o)
   {
      if (o == Orientation.Portrait)
      {
         return Tutorial_active + "_Portrait";
      }
      else
      {
         return Tutorial_active + "_Landscape";
      }
   }

   /// <summary>
   /// Comprueba si debemos correr algún tutorial
   /// </summary>
   /// <param name="level_id">Nivel que estamos completando</param>
   /// <returns>True si estamos corriendo algún tutorial</returns>
   public bool RunTutorials(int level_id)
   {
      if (NoMoreTutorialsThisLevel)
      {
         return true;
      }

      //Si el jugador está corriendo un tutorial no lo corremos de nuevo
      if (Player_in_Tutorial)
      {
         return true;
      }

      //Si es la primera/nueva session no corremos los tutoriales aún 
      if (GameFlow_Template.i.CurrentSession.NewSession)
      {
         return false;
      }

      Trace.Log("Running Tutorials");



      #region Funciones para transiciones de estado al final de los tutoriales

      //---Funciones llamadas cada vez que un tutorial termina.
      Action AfterTutorial = (() =>
      {
         GameFlow_Template.i.Profile.CompleteTutorial(Tutorial_active);
         CleanTutorialVariables();
         RunTutorials(currentSession.Parameters.ID);
         return;
      });
      #endregion



      #region Verificacion de Nivel de jugador y si ya se mostró el tutorial
      //Mostrar Tutorial 0
      if (level_id == 1 && !GameFlow_Template.i.Profile.IsTutorialCompleted("Tutorial0"))
      {
         Tutorial_active = "Tutorial0";
         Tutorial activeTut = ActivateTutorial(real_Tutorial_active, null, null, null, AfterTutorial);
         //Comprobar que se activó bien el Tutorial, Si no No corremos esta orientación
         if (activeTut != null)
         {
            Player_in_Tutorial = true;
         }
         else
         {
            Tutorial_active = string.Empty;
         }
         return true;
      }
      //Mostrar Tutorial 1
      if (level_id == 1 && !GameFlow_Template.i.Profile.IsTutorialCompleted("Tutorial1"))
      {
         Tutorial_active = "Tutorial1";
         Tutorial activeTut = ActivateTutorial(real_Tutorial_active, null, null, null, AfterTutorial);
         //Comprobar que se activó bien el Tutorial, Si no No corremos esta orientación
         if (activeTut != null)
         {
            Player_in_Tutorial = true;
         }
         else
         {
            Tutorial_active = string.Empty;
         }
         return true;
      }
      //Mostrar tutorial de los hints
      if (level_id == 2 && !GameFlow_Template.i.Profile.IsTutorialCompleted("TutorialHint"))
      {
         Tutorial_active = "TutorialHint";
         Tutorial activeTut = ActivateTutorial(real_Tutorial_active);
         //Comprobar que se activó bien el Tutorial, Si no No corremos esta orientación
         if (activeTut != null)
         {
            Player_in_Tutorial = true;
            Tutorial_Hint_Free = true;
         }
         else
         {
            Tutorial_active = string.Empty;
         }
         return true;
      }

      if (GameFlow_Template.i.CurrentSession.ShowNewLevelsPopUp)
      {
         GameFlow_Template.i.CurrentSession.ShowNewLevelsPopUp = false;
         PopUp_Template.ShowPopUp("NewLevelsPopUp", r => { });
      }

      //Si se acaba de cumplir una misión mostrar tutorial...
      if (QuestManager_Template.i != null && level_id != 1)
      {
         //Para el evento que se dispara cuando se acaba de completar un quest
         if (Tutorial_active == "TutorialQuest1" || (QuestManager_Template.i.isANYQuestReadyToCollect() && !GameFlow_Template.i.Profile.IsTutorialCompleted("TutorialQuest1")))
         {
            ActivateQuest1Tutorial();
            return true;
         }
      }
      //Para cada nivel subsecuente, pero cuando ya se está corriendo el tutorial del quest 1
      if (level_id != 1 && Tutorial_active == "TutorialQuest2")
      {
         ActivateQuest2Tutorial(Quest2Target, Quest2InitialPointing, Quest2FinalPointing);
         return true;
      }

      #endregion
      CleanTutorialVariables();


      //Esto es para mostrar el mensage de pedir que opinen después de un tiempo
      //Solamente lo muestra si no es un nivel secreto y si no hay otro pop_up activo
      if (!GameFlow_Template.isThisInstanceTest && !PopUp_Template.IsAnyPopUpActive() && Tutorial_active == string.Empty)
      {
         return GameController_Template.i.CheckRatePopup_child(true);
      }

      return false;
   }

   /// <summary>
   /// Finaliza el tutorial y guarda la finalización
   /// </summary>
   public void FinishActiveTutorial()
   {
      FinishTutorial(real_Tutorial_active, () =>
      {
         RunTutorials(currentSession.Parameters.ID);
      });
      GameFlow_Template.i.Profile.CompleteTutorial(Tutorial_active);
      CleanTutorialVariables();
   }

   private void CleanTutorialVariables()
   {
      Tutorial_active = string.Empty;
      Player_in_Tutorial = false;
      ResolutionChecker.i.OnAfterScreenModeChanged -= SwitchTutorialOrientation;
   }
   #region Tutorial Quest 1
   private void OnEnable()
   {
      if (GameFlow_Template.i != null && !(GameFlow_Template.i.Profile.IsTutorialCompleted("TutorialQuest1")) && QuestManager_Template.i != null)
      {
         QuestManager_Template.i.OnQuestCompleted += QuestCompletedListener;
         Subscribed = true;
      }
   }

   private void OnDisable()
   {
      if (Subscribed && QuestManager_Template.i != null)
      {
         QuestManager_Template.i.OnQuestCompleted -= QuestCompletedListener;
      }
   }

   /// <summary>
   /// Función que se implementa cuando se dispara el evento de que se cumplió un quest
   /// </summary>
   /// <param name="q"></param>
   private void QuestCompletedListener(Quest q)
   {
      if (NoMoreTutorialsThisLevel)
      {
         return;
      }
      //Sólo mostramos el tutorial si estamos en un nivel mayor a 1 y no estamos en una nueva sesión
      if (!GameFlow_Template.i.CurrentSession.NewSession && GameFlow_Template.i.CurrentSession.Parameters.ID != 1)
      {
         // Sólo mostramos el tutorial con el arrow
         i.ActivateQuest1Tutorial();
         //--Si está activo el módulo de Ads--//
         if (AdManager_Template.i != null)
         {
            //--Mostramos Banner porque estamos fuera del nivel
            AdManager_Template.i.HideBanner();
            StartCoroutine(ShowBannerAfterWaiting());
         }
      }
   }
   IEnumerator ShowBannerAfterWaiting()
   {
      yield return null;
      var tut = Tutorial.IsAnyTutorialActive();
      while (tut)
      {
         tut = Tutorial.IsAnyTutorialActive();
         yield return null;
      }
      yield return new WaitForSeconds(3);
      tut = Tutorial.IsAnyTutorialActive();
      while (tut)
      {
         tut = Tutorial.IsAnyTutorialActive();
         yield return null;
      }
      yield return new WaitForSeconds(.3f);
      AdManager_Template.i.ShowBanner();
   }

   #endregion

   #region Tutorial Functions
   /// <summary>
   /// Función que realmente activa el tutorial
   /// </summary>
   /// <param name="alias">Nombre del tutorial</param>
   /// <param name="target">Botón o target del elemento de la UI en el que se va a posicionar la flechita</param>
   /// <param name="targetToFocus">Target del elemento de la UI en el que se va a enfocar</param>
   /// <param name="AfterAnimation">Que va a hacer el tutorial después de terminar su animación</param>
   /// <param name="AfterTutorial">Que va a hacer el tutorial después de terminar completamente</param>
   /// <param name="Initial_Pointing">Transform inicial donde se posicionará la flechita</param>
   /// <param name="Final_Pointing">Transform final donde se posicionará la flechita</param>
   /// <param name="target_type">Tipo de posicionamiento para el target de la flechita</param>
   /// <param name="targetFocus_Type">Tipo de Posicionamiento para el target del elemento que se enfocará</param>
   /// <param name="InitialPointing_Type">Tipo de Posicionamiento para el target de la posición inicial de la flechita</param>
   /// <param name="FinalPointing_Type">Tipo de Posicionamiento para el target de la posición final de la flechita</param>
   /// <returns>El tutorial activo</returns>
   public Tutorial ActivateTutorial(string alias,
        RectTransform target = null,
        RectTransform targetToFocus = null,
        Action AfterAnimation = null,
        Action AfterTutorial = null,
        RectTransform Initial_Pointing = null,
        RectTransform Final_Pointing = null,
        AnimPositionType target_type = AnimPositionType.UI_Element,
        AnimPositionType targetFocus_Type = AnimPositionType.UI_Element,
        AnimPositionType InitialPointing_Type = AnimPositionType.UI_Element,
        AnimPositionType FinalPointing_Type = AnimPositionType.UI_Element)
   {
      Tutorial result = null;
      //Buscamos el tutorial con nombre alias y comprobamos que no haya otro tutorial activo y que sí exista
      if (!Tutorial.IsAnyTutorialActive() && Tutorial.IsTutorial(alias))
      {
         //Guardamos el tutorial en result
         result = Tutorial.GetTutorial(alias);
         //Comprobamos que el tutorial no esté activo
         if (!result.isActive)
         {
            //Si se provee el target en el que se va a mostrar la flechita
            if (target != null)
            {
               result.SetTarget_UIElement(target);
               if (target_type == AnimPositionType.World_Element)
                  result.SetTarget_WorldElement(target.transform);
            }
            if (targetToFocus != null)
            {
               TutorialPosition targetF = new TutorialPosition();
               targetF.Type = targetFocus_Type;
               targetF.RectTransform = targetToFocus;
               targetF.Transform = targetToFocus.transform;
               (result.Components.Find(x => x is TutorialComponent_Focus) as TutorialComponent_Focus).Target = targetF;
            }
            //Verificamos que se hayan provisto los dos transforms
            if (Initial_Pointing != null && Final_Pointing != null)
            {
               //Recuperamos los elementos necesarios para el pointing arrow
               TutorialPosition_Animation Initial = new TutorialPosition_Animation();
               Initial.Type = InitialPointing_Type;
               Initial.RectTransform = Initial_Pointing;
               Initial.Transform = Initial_Pointing.transform;
               TutorialPosition_Animation Final = new TutorialPosition_Animation();
               Final.Type = FinalPointing_Type;
               Final.RectTransform = Final_Pointing;
               Final.Transform = Final_Pointing.transform;
               TutorialComponent_Arrow arrow = (result.Components.Find(x => x is TutorialComponent_Arrow) as TutorialComponent_Arrow);
               //Guardamos el AnimationCurve
               Initial.Curve = new AnimationCurve(arrow.InitialPos.Curve.keys);
               Final.Curve = new AnimationCurve(arrow.FinalPos.Curve.keys);
               //Guardamos el Tutorial_Component
               arrow.FinalPos = Final;
               arrow.InitialPos = Initial;
            }
            //Nos suscribimos al evento para cuando se cambie de orientación y la función que vamos a cortar

            ResolutionChecker.i.OnAfterScreenModeChanged += SwitchTutorialOrientation;
            //Mandamos llamar el tutorial con las funciones como parámetros
            result.StartTutorial(AfterAnimation, AfterTutorial);
         }
         else
         {
            //Si el tutorial está activo retornamos un Null
            result = null;
         }
      }
      return result;
   }
   /// <summary>
   /// Función que se implementa cuando se cambia de orientación, para correr el tutorial en la nueva orientación
   /// </summary>
   /// <param name="o"></param>
   private void SwitchTutorialOrientation(Orientation o)
   {
      if (Tutorial.IsTutorial(Tutorial_active + "_Portrait"))
      {
         Tutorial t = Tutorial.GetTutorial(Tutorial_active + "_Portrait");
         if (t.isActive)
         {
            t.CancelTutorial(false);
         }
      }
      if (Tutorial.IsTutorial(Tutorial_active + "_Landscape"))
      {
         Tutorial t = Tutorial.GetTutorial(Tutorial_active + "_Landscape");
         if (t.isActive)
         {
            t.CancelTutorial(false);
         }
      }

      ResolutionChecker.i.OnAfterScreenModeChanged -= SwitchTutorialOrientation;
      Player_in_Tutorial = false;
      RunTutorials(currentSession.Parameters.ID);
   }

   /// <summary>
   /// Función para terminar un tutorial. Mandamos llamar el tutorial y mandamos la función que queremos cortar y sólo en caso de que el tutorial sea el que esté activo
   /// </summary>
   /// <param name="alias">Nombre del tutorial</param>
   /// <param name="AfterAnimation">Que va a hacer el tutorial después de terminar su animación</param>
   private void FinishTutorial(string alias, Action afterAnimation = null)
   {
      if (Tutorial.IsTutorial(alias))
      {
         Tutorial result = Tutorial.GetTutorial(alias);
         result.FinishTutorial(afterAnimation);
      }
   }
   /// <summary>
   /// Función para activar el tutorial de quest 1
   /// </summary>
   /// <returns>True si se intentó correr el tutorial</returns>
   public bool ActivateQuest1Tutorial()
   {
      bool result = false;
      //Verificamos que se haya completado al menos un quest y no se haya terminado el tutorial del quest1
      if (QuestManager_Template.i.isANYQuestReadyToCollect() && !GameFlow_Template.i.Profile.IsTutorialCompleted("TutorialQuest1"))
      {
         Tutorial_active = "TutorialQuest1";
         Tutorial activeTut = ActivateTutorial(real_Tutorial_active);
         if (activeTut != null)
         {
            Player_in_Tutorial = true;
         }
         else
         {
            Tutorial_active = string.Empty;
         }
         result = true;
         return result;
      }
      return result;
   }
   /// <summary>
   /// Función para activar el tutorial quest 2
   /// </summary>
   /// <param name="target">Botón o target del elemento de la UI en el que se va a posicionar la flechita</param>
   /// <param name="initial_Pointing">Container de los elementos de la brújula en donde la flechita del Quest apuntará a</param>
   /// <param name="final_Pointing">Container de los elementos de la brújula</param>
   public void ActivateQuest2Tutorial(RectTransform target, RectTransform initial_Pointing, RectTransform final_Pointing)
   {
      //Verificamos si se terminó el tutorial 1 o si ya estaba el tutorial 2 terminado
      if (!GameFlow_Template.i.Profile.IsTutorialCompleted("TutorialQuest1"))
      {
         return;
      }
      if (GameFlow_Template.i.Profile.IsTutorialCompleted("TutorialQuest2"))
      {
         return;
      }
      //Nos aseguramos que el jugador no pueda regresar con el botón de atrás.
      GameFlow_Template.i.NoAndroidBack = true;
      //Guardamos los datos provistos en variables locales
      Quest2Target = target;
      Quest2InitialPointing = initial_Pointing;
      Quest2FinalPointing = final_Pointing;
      //Prendemos el bool del Quest Slate para que ya no se pueda arrastra el Slate
      QuestSlate_Template.NoDrag = true;
      //Guardamos el nombre del tutorial
      Tutorial_active = "TutorialQuest2";
      //Activamos el tutorial
      if (ActivateTutorial(real_Tutorial_active, target,
      null,
      () =>
      {
         //Una vez que se termina la animación se activa la brújula
         QuestUIManager.OnTutorial = false;
      }, () =>
        {
           GameFlow_Template.i.NoAndroidBack = false;
           Quest2Target = null;
           //Cuando se termina el tutorial reactivamos el Drageo del Quest Slate
           QuestSlate_Template.NoDrag = false;
        }, Quest2InitialPointing, Quest2FinalPointing) != null)
         Player_in_Tutorial = true;
      //Como ya se terminó el tutorial 2 y llamamos a run tutorials podríamos tener al player en Tutorial True
      if (waitforPopupToReRunTutorials != null)
      {
         StopCoroutine(waitforPopupToReRunTutorials);
      }
      waitforPopupToReRunTutorials = null;
      waitforPopupToReRunTutorials = StartCoroutine(afterPopup());
   }

   IEnumerator afterPopup()
   {
      yield return null;
      yield return new WaitWhile(() => PopUp_Template.IsAnyPopUpActive());
      if (!PopUp_Template.IsAnyPopUpActive())
      {
         RunTutorials(currentSession.Parameters.ID);
      }
   }
   #endregion
   #endregion

   #region variables


   /// <summary>
   /// Variable que nos indica si el jugador está corriendo un tutorial.
   /// </summary>
   [HideInInspector]
   public bool Player_in_Tutorial;
   /// <summary>
   /// Variable que setteamos en otros scripts para indicarnos que el jugador ya en el nivel actual
   /// </summary>
   [HideInInspector]
   public bool Tutorial_Hint_Free;
   /// <summary>
   /// Origenal size para que goals, jam y otros elementos regresen a su tamaño despues del tutorial
   /// </summary>
   private float OriginalFocusSize;
   /// <summary>
   /// Variable para prohibir que el tutorial1 o el tutorial2 corran durante este nivel,
   /// Esta variable es tomada en cuenta si QuestCompletedListner() y en RunTutorials()
   /// Consideré poner un QuestCompleted.RemoveListner, pero pensé en que si cae un batch de ads mientras el player hace una operación
   /// que hace que un quest se termine y que empiece el tutorial... pues ese tutorial no se va a parar y va a mostrar su state.
   /// </summary>

   public bool NoMoreTutorialsThisLevel;
   #endregion
   //Para ver si se suscribe o no al evento de onQuestCompleted
   private bool Subscribed;
   private Coroutine waitforPopupToReRunTutorials;

   private RectTransform Quest2InitialPointing;
   private RectTransform Quest2FinalPointing;
   private RectTransform Quest2Target;
}
