using System;
using ShmupEngineLib;
using ShmupEngineLib.pooling;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Redshift.assets;
using ShmupEngineLib.utils;
using Redshift.model;
using Redshift.model.stage;

namespace Redshift.actor
{
    /// <summary>
    /// Represents the player's controlled unit. Manages any input and redshift state, as well
    /// as things like firing bullets.
    /// </summary>
    public sealed class PlayerUnit : Redshifter
    {

        /// <summary>
        /// The move speed modifier for the unit when redshifting.
        /// </summary>
        public const float redshiftSpeedModifier = 0.4f;

        /// <summary>
        /// How fast the redshift meter is charged.
        /// </summary>
        private const float RedshiftChargeRate = 0.07f;

        /// <summary>
        /// How fast the redshift meter is drained.
        /// </summary>
        private const float RedshiftDrainRate = 0.1f;

		/// <summary>
		/// The maximum amount of time before the player's redshift meter starts to fill again.
		/// </summary>
		private const double MaxRedshiftChargeDelay = 0.2;

        /// <summary>
        /// How many lives the player has.
        /// </summary>
        public const int maxLives = 5;

        /// <summary>
        /// The player unit sprite id.
        /// </summary>
        private const SpriteID playerUnitSprite = SpriteID.PLAYER_SHIP;

        /// <summary>
        /// The deadzone input value for the directional pad.
        /// </summary>
        private const float DEADZONE = 0.05f;

        /// <summary>
        /// Fire duration time.
        /// </summary>
        private const double fireDuration = 2f / 15f; // 4 frames

        /// <summary>
        /// The slow speed multiplier.
        /// </summary>
        private const float SLOW = 225, FAST = 450;

        /// <summary>
        /// The directional modifier to have the unit move in diagonal directions correctly.
        /// </summary>
        private const float diagonalModifier = 0.7071f;

        /// <summary>
        /// The maximum duration the player has to respawn before moving back into the stage.
        /// </summary>
        private const double maxRespawnDelay = 3;

		/// <summary>
		/// The amount of time that must pass before redshift is recharged.
		/// </summary>
		private double redshiftChargeDelay;

        /// <summary>
        /// The speed modifier for the unit when moving.
        /// </summary>
        private float speedModifier;

        /// <summary>
        /// The direction the unit is moving in. Has variable lerp movement
        /// depending on state (e.g. while redshifting).
        /// </summary>
        private Vector2 moveDirection;

        /// <summary>
        /// The fire cooldown to know when to actually fire.
        /// </summary>
        private double fireSlow, fireFast;

        /// <summary>
        /// The wide emitters.
        /// </summary>
        private readonly PlayerBulletEmitter[] spreadEmitters;

        /// <summary>
        /// The tighter emitters.
        /// </summary>
        private readonly PlayerBulletEmitter[] focusEmitters;

        /// <summary>
        /// The current player state.
        /// </summary>
        private PlayerState state;

        /// <summary>
        /// The invulnerability delay.
        /// </summary>
        private double respawnDelay;

        /// <summary>
        /// The redshift aura.
        /// </summary>
        private RedshiftAura aura;

        /// <summary>
        /// The hit display.
        /// </summary>
        private HitDisp hitDisplay;

        /// <summary>
        /// The redshift bomb.
        /// </summary>
        private RedshiftBomb bomb;


        /// <summary>
        /// Whether a bomb is currently deployed.
        /// </summary>
        public bool BombDeployed
        {
            get { return bomb != null; }
        }


        /// <summary>
        /// The reference to the deployed bomb.
        /// </summary>
        public RedshiftBomb Bomb
        {
            get { return bomb; }
        }


        /// <summary>
        /// The reference to the redshift aura.
        /// </summary>
        public RedshiftAura Aura
        {
            get { return aura; }
        }


        /// <summary>
        /// Creates a new player unit.
        /// </summary>
        public PlayerUnit()
        {
            // Life and the meter live in the shared ModelSettings, so constructing a player resets
            // the displayed values.
            ModelSettings.Instance.PlayerLifeMax = maxLives;
            ModelSettings.Instance.PlayerLife = ModelSettings.Instance.PlayerLifeMax;

            DamageThreshold = maxLives;
            Damage = 1;

            
			// The ship starts horizontally centred and four fifths of the way down the stage
			// bounds.
			Position = new Vector2(0.5f * ModelSettings.Instance.StageBounds.Width + ModelSettings.Instance.StageBounds.X,
				0.8f * ModelSettings.Instance.StageBounds.Height + ModelSettings.Instance.StageBounds.Y);
            SpriteManager.Instance.SetDrawData(playerUnitSprite, this);
            SpriteManager.Instance.SetHitCircles(playerUnitSprite, this);

            Velocity = 0;
            Direction = 0;

            // Note that if changing bullet type (sprite type), it may be necessary
            // to change bullet index.

            // it is extremely critical to NOT replicate parameters!
            // otherwise, bullet spread will not work

            spreadEmitters = new PlayerBulletEmitter[4];
            // The outer wide emitters swap their x offsets between the two vectors and fire at
            // angles a little off straight up (-PI/2), which spreads the wide shot.
            spreadEmitters[0] = new PlayerBulletEmitter(
                new Vector2(-58.5f, -5), new Vector2(61.5f, -10),
                0.5, true,
                700,
                4.5553093921736436683964293550366f,
                SpriteID.BULLET_PSMALL,
                0.07, this);

            spreadEmitters[1] = new PlayerBulletEmitter(
                new Vector2(61.5f, -5), new Vector2(-58.5f, -10),
                0.5, true,
                700,
                4.8694687390632590189708541458491f,
                SpriteID.BULLET_PSMALL,
                0.07, this);

            spreadEmitters[2] = new PlayerBulletEmitter(
                new Vector2(11.5f, -40), new Vector2(11.5f, -40),
                0.5, true,
                700,
                -FastMath.PI / 2,
                SpriteID.BULLET_PSMALL,
                0.07, this);

            spreadEmitters[3] = new PlayerBulletEmitter(
                new Vector2(-8.5f, -40), new Vector2(-8.5f, -40),
                0.5, true,
                700,
                -FastMath.PI / 2,
                SpriteID.BULLET_PSMALL,
                0.07, this);

            // The focused emitters fire straight up and use a shorter interval (0.05) than the
            // wide ones (0.07).
            focusEmitters = new PlayerBulletEmitter[3];
            focusEmitters[0] = new PlayerBulletEmitter(
                new Vector2(31.5f, -30), new Vector2(-28.5f, -30),
                0.5, false,
                700,
                -FastMath.PI / 2,
                SpriteID.BULLET_PWIDE,
                0.05, this);

            focusEmitters[1] = new PlayerBulletEmitter(
                new Vector2(-28.5f, -30), new Vector2(31.5f, -30),
                0.5, false,
                700,
                -FastMath.PI / 2,
                SpriteID.BULLET_PWIDE,
                0.05, this);

            focusEmitters[2] = new PlayerBulletEmitter(
                new Vector2(1.5f, -40), new Vector2(1.5f, -40),
                0.5, true,
                700,
                -FastMath.PI / 2,
                SpriteID.BULLET_PWIDE,
                0.05, this);

            this.aura = new RedshiftAura();
            this.hitDisplay = new HitDisp();

            // default redshift meter
            ModelSettings.Instance.PlayerCharge = 1;
        }


        /// <summary>
        /// Updates the player. May play sounds and spawn bullets for firing. May change internal
        /// state if bullets are fired or Redshift is activated.
        /// </summary>
        /// <param name="elapsed">the time elapsed</param>
        /// <param name="gamePad">the gamepad input state</param>
        /// <returns>The current PlayerState</returns>
        public PlayerState Update(double elapsed, ref GamePadState gamePad)
        {
            // if we're dead, do nothing
            if (state == PlayerState.Dead)
                return state;

            // This runs first because it sets state; the respawn and recharge logic below depends
            // on whether redshift is active this frame.
            HandleRedshiftInput(elapsed, gamePad);
            if (respawnDelay > 0)
            {
                // A respawning ship is drawn at 75 percent of the way to transparent.
                base.Color = Color.Lerp(Color.White, Color.Transparent, 0.75f);
                if (state == PlayerState.Redshift)
                    respawnDelay -= elapsed * redshiftSpeedModifier; // delay takes longer to deplete while in redshift
                else
                    respawnDelay -= elapsed;
                // An empty pad state keeps emitter cooldowns and fire timers ticking without
                // firing while respawning.
                HandleFireInput(elapsed, new GamePadState());
            }

            // manage redshift bar recharging
            if (this.state != PlayerState.Redshift)
            {
                // The meter refills only once the post-redshift delay has run out. At 0.07 per
                // second, filling from empty takes about 14.3 seconds.
                if (ModelSettings.Instance.PlayerCharge < 1 && this.redshiftChargeDelay <= 0)
                {
                    ModelSettings.Instance.PlayerCharge += elapsed * RedshiftChargeRate;
                    if (ModelSettings.Instance.PlayerCharge > 1)
                        ModelSettings.Instance.PlayerCharge = 1;
                }
                else if (this.redshiftChargeDelay > 0)
                {
                    this.redshiftChargeDelay -= elapsed;
                    if (this.redshiftChargeDelay < 0)
                        this.redshiftChargeDelay = 0;
                }
            }
            else
            {
                // Scaling elapsed here makes firing, movement and cooldowns below run at 40
                // percent speed during redshift.
                elapsed *= redshiftSpeedModifier; // slow down "ticking" (frames, input, cooldowns, etc) while redshifting
            }

            HandleFireInput(elapsed, gamePad);
            HandleMovementInput(elapsed, gamePad);

            ModelSettings.Instance.PlayerPosition = base.Position;

            return this.state;
        }


        /// <summary>
        /// Draws all us and the aura.
        /// </summary>
        /// <param name="batch">the spritebatch</param>
        public override void Draw(SpriteBatch batch)
        {
            if (this.state == PlayerState.Redshift)
            {
                this.aura.Draw(batch);
                this.hitDisplay.Draw(batch);

                // This runs every frame, so the colour approaches half-grey gradually instead of
                // switching.
                base.Color = Color.Lerp(base.Color, new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.5f);
            }
            else
            {
                base.Color = Color.Lerp(base.Color, Color.White, 0.5f);
            }

            base.Draw(batch);
        }


        /// <summary>
        /// Handles player firing.
        /// </summary>
        /// <param name="elapsed">the time elapsed</param>
        /// <param name="gamePad">the gamepad input state</param>
        private void HandleFireInput(double elapsed, GamePadState gamePad)
        {
            #region Fire Logic

            // get the correct speed, play sound (if allowed), and fire bullets
            if (gamePad.Buttons.B == ButtonState.Pressed)
            {
                // Whichever button's timer was set more recently and is larger wins. With both
                // buttons held, the timers match and neither set of emitters fires.
                this.fireSlow = fireDuration;

                if (this.fireSlow > this.fireFast)
                {
                    bool didFire = false;
                    foreach (PlayerBulletEmitter emitter in focusEmitters)
                    {
                        if (emitter.Update(ref elapsed) > 0)
                            didFire = true;
                    }
                    if (didFire)
                        SoundManager.Instance.PlaySound(SoundID.ALT_SHOT, 0.5f);
                }

                // Holding B also sets the slower movement speed, 225 against 450.
                this.speedModifier = SLOW;
            }
            else
            {
                this.speedModifier = FAST;
            }

            if (gamePad.Buttons.A == ButtonState.Pressed)
            {
                this.fireFast = fireDuration;

                if (this.fireFast > this.fireSlow)
                {
                    bool didFire = false;
                    foreach (PlayerBulletEmitter emitter in spreadEmitters)
                    {
                        if (emitter.Update(ref elapsed) > 0)
                            didFire = true;
                    }
                    if (didFire)
                        SoundManager.Instance.PlaySound(SoundID.SHOT);
                }
            }
            
            // prevent normal cooldowns from occurring on primary emitters
            this.fireSlow -= elapsed;
            this.fireFast -= elapsed;

            #endregion
        }


        /// <summary>
        /// Handles redshift transitions.
        /// </summary>
        /// <param name="elapsed">the time elapsed</param>
        /// <param name="gamePad">the gamepad input state</param>
        private void HandleRedshiftInput(double elapsed, GamePadState gamePad)
        {
            #region RedShift State

            // Redshift is held only while the meter is above zero. At 0.1 per second, a full meter
            // lasts about 10 seconds.
            if (gamePad.Buttons.RightShoulder == ButtonState.Pressed &&
                ModelSettings.Instance.PlayerCharge > 0)
            {
                // The player has prompted us to redshift
                ModelSettings.Instance.PlayerCharge -= elapsed * RedshiftDrainRate;

                // Update the redshift aura's position
                this.aura.Position = base.Position;
                this.aura.Update(ref elapsed);
                this.hitDisplay.Position = base.Position;

                // Indicate that we're redshifted
                this.state = PlayerState.Redshift;

                // Our redshift "recharge" timer
                this.redshiftChargeDelay = MaxRedshiftChargeDelay;

            }
            else
            {
                this.state = PlayerState.Active;
            }

            // The bomb needs a charge of exactly 1. The recharge code caps the meter at 1, so only
            // a fully refilled meter meets this test.
            if (gamePad.Triggers.Right >= 0.85 && ModelSettings.Instance.PlayerCharge == 1 && !this.BombDeployed)
            {
                ModelSettings.Instance.PlayerCharge = 0;
                this.bomb = new RedshiftBomb();

                // Recharge is held back for the whole bomb duration plus the normal 0.2 s pause.
                this.redshiftChargeDelay = MaxRedshiftChargeDelay + this.bomb.BombDuration;

                // Rumble rumble rumble... REDSHIFT BOMB!
                SoundManager.Instance.PlaySound(SoundID.BOMB, 350);
            }
            else if (this.BombDeployed)
            {
                // The bomb is dropped once its update returns a negative value. It is not updated
                // on the frame it is created.
                if (this.bomb.Update(ref elapsed) < 0)
                {
                    this.bomb = null;
                }
            }

            #endregion
        }


        /// <summary>
        /// Handles player movement.
        /// </summary>
        /// <param name="elapsed">the time elapsed</param>
        /// <param name="gamePad">the gamepad input state</param>
        private void HandleMovementInput(double elapsed, GamePadState gamePad)
        {
            #region Movement Logic

            // We want one or the other, not both.
            // Check for the left thumbstick first
            if (gamePad.ThumbSticks.Left.Length() > DEADZONE)
            {
                MovePlayer(
                    gamePad.ThumbSticks.Left.X,
                    -gamePad.ThumbSticks.Left.Y,
                    elapsed);
            }
            // Then check for directional pad
            else
            {
                // Start with the diagonals first.

                // Go down-left.
                if (gamePad.DPad.Down == ButtonState.Pressed && gamePad.DPad.Left == ButtonState.Pressed)
                    MovePlayer(-diagonalModifier, diagonalModifier, elapsed);
                // Go down-right.
                else if (gamePad.DPad.Down == ButtonState.Pressed && gamePad.DPad.Right == ButtonState.Pressed)
                    MovePlayer(diagonalModifier, diagonalModifier, elapsed);
                // Go down.
                else if (gamePad.DPad.Down == ButtonState.Pressed)
                    MovePlayer(0, 1, elapsed);
                // Go up-left.
                else if (gamePad.DPad.Up == ButtonState.Pressed && gamePad.DPad.Left == ButtonState.Pressed)
                    MovePlayer(-diagonalModifier, -diagonalModifier, elapsed);
                // Go up-right.
                else if (gamePad.DPad.Up == ButtonState.Pressed && gamePad.DPad.Right == ButtonState.Pressed)
                    MovePlayer(diagonalModifier, -diagonalModifier, elapsed);
                // Go up.
                else if (gamePad.DPad.Up == ButtonState.Pressed)
                    MovePlayer(0, -1, elapsed);
                // Go left.
                else if (gamePad.DPad.Left == ButtonState.Pressed)
                    MovePlayer(-1, 0, elapsed);
                // Go right.
                else if (gamePad.DPad.Right == ButtonState.Pressed)
                    MovePlayer(1, 0, elapsed);
            }

            // The tilt sprite is chosen by the same input, flipped for left. The right threshold
            // reuses redshiftSpeedModifier, 0.4, which mirrors the left -0.4.
            if (gamePad.DPad.Left == ButtonState.Pressed || gamePad.ThumbSticks.Left.X < -0.4f)
            {
                this.spriteEffect = SpriteEffects.FlipHorizontally;
                SpriteManager.Instance.SetDrawData(SpriteID.PLAYER_SHIP_TILT, this);
            }
            else if (gamePad.DPad.Right == ButtonState.Pressed || gamePad.ThumbSticks.Left.X > PlayerUnit.redshiftSpeedModifier)
            {
                this.spriteEffect = SpriteEffects.None;
                SpriteManager.Instance.SetDrawData(SpriteID.PLAYER_SHIP_TILT, this);
            }
            else
            {
                this.spriteEffect = SpriteEffects.None;
                SpriteManager.Instance.SetDrawData(SpriteID.PLAYER_SHIP, this);
            }

            #endregion
        }


        /// <summary>
        /// Moves the player in a particular direction.
        /// Needs to work with lerping and negates need for a reset.
        /// </summary>
        /// <param name="dX">the particular X direction</param>
        /// <param name="dY">the particular Y direction</param>
        /// <param name="elapsed">the time elapsed</param>
        private void MovePlayer(float dX, float dY, double elapsed)
        {
            // The following utilizes lerping to "smooth" out the player's movement in response to joypad input.
            this.moveDirection = Vector2.Lerp(this.moveDirection, new Vector2(dX, dY), PlayerUnit.redshiftSpeedModifier);

            Vector2 newPosition = base.Position + new Vector2(this.moveDirection.X * this.speedModifier * this.Scale * (float)elapsed,
                this.moveDirection.Y * this.speedModifier * this.Scale * (float)elapsed);
            int halfWidth = this.sourceRect.Width / 2;
            int halfHeight = this.sourceRect.Height / 2;

            Rectangle bounds = ModelSettings.Instance.StageBounds;
            if (SaveData.Instance.UseSafeArea)
            {
                // With the safe area on, the allowed area is 90 percent of the stage height,
                // shifted down by 5 percent. For a height of 600, that gives 540 rows starting 30
                // below the top.
                bounds.Height = (int)Math.Floor(ModelSettings.Instance.StageBounds.Height * 0.9f);
                bounds.Y += (int)Math.Floor(ModelSettings.Instance.StageBounds.Height * PlayerUnit.DEADZONE);
            }

            // The sprite half-size keeps the whole ship inside the bounds, not just its centre.
            if (newPosition.X + halfWidth > bounds.Right)
                newPosition.X = bounds.Right - halfWidth;
            else if (newPosition.X - halfWidth < bounds.Left)
                newPosition.X = bounds.Left + halfWidth;
            if (newPosition.Y + halfHeight > bounds.Bottom)
                newPosition.Y = bounds.Bottom - halfHeight;
            else if (newPosition.Y - halfHeight < bounds.Top)
                newPosition.Y = bounds.Top + halfHeight;
            
            base.Position = newPosition;
        }


        /// <summary>
        /// Handles player death effects.
        /// </summary>
        protected override void DeathEffect()
        {
            // Death plays the same particles and sounds as damage, and also starts the respawn
            // delay.
            this.DamageEffect();

            this.state = PlayerState.Dead;
        }


        /// <summary>
        /// Handles player damage effects.
        /// </summary>
        protected override void DamageEffect()
        {
            ActorPool.Instance.ParticlePool.DeathEffect(base.Position,  1.0f, 250f, 30);
            ActorPool.Instance.ParticlePool.DeathEffect(base.Position,  0.75f, 500f, 25);
            ActorPool.Instance.ParticlePool.DeathEffect(base.Position,  0.5f, 750f, 25);

			SoundManager.Instance.PlaySound(SoundID.DAMAGE); // <-- Player Death Sound
			SoundManager.Instance.PlaySound(SoundID.DAMAGE_B); // <-- Player Death Sound'
            // Displayed lives follow the damage threshold rounded down.
            ModelSettings.Instance.PlayerLife = (int)Math.Floor(base.DamageThreshold);

            this.respawnDelay = maxRespawnDelay;
        }


        /// <summary>
        /// Resets a player after a continue.
        /// </summary>
        public void ContinueSpawn()
        {
            // A continue restores full lives and meter, clears the recharge delay, and grants the
            // same invulnerable respawn window as a hit.
            ModelSettings.Instance.PlayerLife = maxLives;
            this.DamageThreshold = maxLives;
            this.redshiftChargeDelay = 0;
            ModelSettings.Instance.PlayerCharge = 1;
            this.respawnDelay = maxRespawnDelay;
            this.state = PlayerState.Active;
        }


        /// <summary>
        /// Whether the player is respawning.
        /// </summary>
        /// <returns>true while the respawn delay has not run out</returns>
        public bool IsRespawning()
        {
            return this.respawnDelay > 0;
        }


        /// <summary>
        /// The "hit display" to warn the player how close they are to getting hit.
        /// </summary>
        private class HitDisp : Redshifter
        {
            /// <summary>
            /// Creates a new PlayerUnit.HitDisp instance.
            /// </summary>
            public HitDisp()
            {
                // The hit display is only drawn during redshift, at the position set while
                // redshift input is held.
                SpriteManager.Instance.SetDrawData(SpriteID.PLAYER_SHIP_HITDISP, this);
                base.Color = new Color(1f, 1f, 1f, 1f);
            }

            /// <summary>
            /// Remember to not define anything for this!
            /// </summary>
            protected override void DeathEffect() { throw new NotImplementedException(); }
        }


        /// <summary>
        /// The current player state enum.
        /// </summary>
        public enum PlayerState
        {
            Active, Dead, Redshift
        }
    }
}
