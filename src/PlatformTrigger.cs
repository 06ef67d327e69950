/*
 * Decides what happens when something enters this trigger. On a player trigger, a drop is
 * dispatched by type to a hit, a score, a coin, a helmet or an effect, and boom is then called on
 * its Kaboomed with the reward label. On a non-player trigger, drops and any other object that has
 * a Kaboomed get boom without a reward. Game.sharedGame() may be null, in which case rewards and
 * sounds are skipped but the boom calls still run.
 */
using UnityEngine;

public class PlatformTrigger : Pausable {
	public bool isPlayer;
	
	private void OnTriggerEnter(Collider other) {
		SinusoidalDrop drop = other.gameObject.sinusoidalComponent();
		
		if (drop!=null) {
			if (isPlayer) {
				switch(drop._dropType) {
				case SinusoidalDrop._DropType.Stone:
					// With no Game instance, the hit goes straight to Yezhi.main.kill, which
					// reverses a flight, strips a helmet or starts the death fall.
					if (Game.sharedGame()!=null) {
						Game.sharedGame().killPlayer(drop.gameObject);
					} else {
						Yezhi.main.kill(drop.transform.position);	
					}
					// isFly is true in Die mode as well as Fly, so this branch is reached after a
					// fatal hit too; without a Game instance the smash scores nothing.
					if (Yezhi.main.isFly()) {
						// Only a stone below this trigger counts as smashed. reverseFly increments
						// stonesCrashed before points is read, so the current stone is included;
						// endFly sets the count back to 0.
						if (drop.transform.position.y<transform.position.y) {
							Yezhi.main.reverseFly();
							int points = 100*Yezhi.main.stonesCrashed;
							if (Game.sharedGame()!=null) Game.sharedGame().addScores(points);
							drop.kaboomed().proceedBoom(true, "+"+points, true);
						}
					}
					// Unless it was smashed above, the stone gets no boom here. It turns back as
					// it would on a ground hit, and the case returns.
					drop.customPhysXCollisionEnter();
					return;
				case SinusoidalDrop._DropType.Coin:
					if(Game.sharedGame()!=null) {
						Game.sharedGame().addCoin();
						Game.sharedGame().addScores(100);
						Game.sharedGame().playSilverCoinEatSound();
					}
					// Each pickup case returns right after its own boom, so the shared calls after
					// the switch run only for other types.
					drop.kaboomed().boom(true, "+100");
					return;
				case SinusoidalDrop._DropType.Helmet:
					if (Yezhi.main!=null) {
						Yezhi.main.giveHelmet(other.renderer.material);
					}
					if(Game.sharedGame()!=null) {
						Game.sharedGame().addScores(300);
					}
					drop.kaboomed().boom(true, "+300");
					return;
				case SinusoidalDrop._DropType.BonusCoin:
					if(Game.sharedGame()!=null) {
						Game.sharedGame().addBonusCoin();
						Game.sharedGame().addScores(200);
						Game.sharedGame().playGoldCoinEatSound();
					}
					drop.kaboomed().boom(true, "+200");
					return;		
				case SinusoidalDrop._DropType.EffectSlowmotion:
					if(Game.sharedGame()!=null) {
						Game.sharedGame().applyEffect(Game.GameEffects.Slowmotion);
					}
					drop.kaboomed().boom(true, "+100");
					return;
				case SinusoidalDrop._DropType.EffectDestroyStones:
					if(Game.sharedGame()!=null) {
						Game.sharedGame().applyEffect(Game.GameEffects.DestroyStones);
					}
					drop.kaboomed().boom(true, "+100");
					return;
				case SinusoidalDrop._DropType.EffectTransformStonesToMoney:
					if(Game.sharedGame()!=null) {
						Game.sharedGame().applyEffect(Game.GameEffects.TransformStonesToMoney);
					}
					drop.kaboomed().boom(true, "+100");
					return;
				case SinusoidalDrop._DropType.EffectGodMode:
					if(Game.sharedGame()!=null) {
						Game.sharedGame().applyEffect(Game.GameEffects.GodMode);
					}
					drop.kaboomed().boom(true, "+100");
					return;
				case SinusoidalDrop._DropType.EffectJump:
					if(Game.sharedGame()!=null) {
						Game.sharedGame().applyEffect(Game.GameEffects.Jump);
					}
					drop.kaboomed().boom(true, "+100");
					return;
				default:
					drop.kaboomed().boom(false);
					break;			
				}
			} else {
				drop.kaboomed().boom(false);
			}
			
			drop.kaboomed().boom(true);
		} else if (!isPlayer) {
			// Objects that are not drops get boom only on a non-player trigger; a player trigger
			// ignores them.
			kaboomIt(other.gameObject);
		}
	}
	
	private void kaboomIt(GameObject other) {
		Kaboomed kaboomed = other.kaboomedComponent();
		
		if (kaboomed!=null) {
			kaboomed.boom(false);
		}
	}
}
