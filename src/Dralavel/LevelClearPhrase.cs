/*
 * On activation, fills the localised clear.pass phrase with the level number.
 */
namespace Dralavel
{
   public class LevelClearPhrase : TextParts
   {
      protected override void OnActivate()
      {
         base.OnActivate();

         // CurrentLevel plus one is shown, so 0 displays as 1; base.OnActivate runs first so that
         // its localisation step does not overwrite this text.
         int currentLevel = LevelManager.Instance.CurrentLevel + 1;
         UpdateText(string.Format(LanguageTranslater.Loc("clear.pass"), currentLevel));
      }
   }
}
