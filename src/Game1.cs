/*
 * Runs an aquarium scene in which avatar swimmers chase dropped food and a fishing hook, with a
 * water level the player can raise or lower, layered over a background screen and under two menu
 * screens. Initialize pushes the background and scene screens and hooks the scene's input, update
 * and after-draw events; LoadContent then builds the models, sounds and menus and pushes the main
 * menu on top. OnFirstFrame drops in the first swimmers. Food dispatch, hook fishing and water
 * drawing all share the _avatars list, the _hookedAvatar slot and WaterLevel. The public static
 * Instance and the public members let code outside this class reach the running game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DRANOVAN.XNA;
using DRANOVAN.XNA.Input;
using DRANOVAN.XNA.Drawing.UI;
using DRANOVAN.XNA.Drawing;
using DRANOVAN.XNA.Drawing.Particles;
using DRANOVAN.XNA.Drawing.Actions;
using DRANOVAN.XNA.Avatars;
using DRANOVAN.XNA.Collections;
using DRANOVAN.XNA.Audio;
using Microsoft.Xna.Framework.Audio;

namespace DRANOVAN.Games.AvatarAquarium
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : DRANOVANGame
    {
        /// <summary>
        /// Two screens stacked by Initialize: the background only shows an image, and the scene
        /// screen owns every entity, the camera and the player input events.
        /// </summary>
        Screen backGroundScreen = new Screen(true,false);
        SceneScreen screen = new SceneScreen(true,true);
        PerspectiveCamera camera = new LookAtCamera();
        /// <summary>
        /// Swimmers free to be sent after food or the hook; the swimmer chasing or held by the hook
        /// is taken out of this list and put back when it lets go.
        /// </summary>
        List<Swimmer> _avatars = new List<Swimmer>();
        AvatarAnimationManager animManager;
        /// <summary>
        /// One shared generator, used for food choice, swimmer shuffles, wait times and random
        /// positions.
        /// </summary>
        public static Random rand = new Random();
        public List<Model> _foodModels = new List<Model>();
        Model _fishHookModel;
        public Model BubbleModel;
        FishHook _fishHook;
        /// <summary>
        /// Set in the constructor, so it holds the most recently constructed game.
        /// </summary>
        public static Game1 Instance;
        /// <summary>
        /// Box the swimmers roam in; GetRandomPosition keeps Y at least 0.5 above the floor and 0.5
        /// below the water surface.
        /// </summary>
        public static readonly Vector3 screenMin = new Vector3(-3, -2, -0.8f );
        public static readonly Vector3 screenMax = new Vector3(3, 2, 2);
        public List<Texture2D> _waterSprites = new List<Texture2D>();
        /// <summary>
        /// Fill fraction of the tank, kept in [0, 1] by the clamp in the player input handler, and
        /// also used as the ambient sound volume.
        /// </summary>
        public float WaterLevel = 1;
        /// <summary>
        /// One horizontal scroll fraction per water sprite, kept in [0, 1) by screen_Updating and
        /// read by screen_AfterDraw.
        /// </summary>
        private float[] waterSlide = new float[3];
        /// <summary>
        /// The single swimmer currently sent after, or held by, the hook; null when no swimmer is
        /// involved with it.
        /// </summary>
        private Swimmer _hookedAvatar;

        public float WaterHeight
        {
            // Worked values: level 0 gives -3, level 0.5 gives 0 and level 1 gives 3.
            get
            {
                // convert from [0..1] level to [-3..3] height.
                return WaterLevel * 6 - 3;
            }
        }
        /// <summary>
        /// Adds a Bubble entity to the scene at the given point; the scene takes it from there.
        /// </summary>
        public void CreateBubble(Vector3 location)
        {
            Bubble bubble = new Bubble();
            bubble.LocalPosition = location;
            screen.Scene.Children.Add(bubble);
        }
        /// <summary>
        /// Registering the gamer services component is what lets Guide.IsTrialMode and the
        /// marketplace calls used below work.
        /// </summary>
        public Game1()
        {
            Instance = this;
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The scene is pushed after the background so it sits on top; LoadContent later pushes
            // the main menu above both.
            ScreenManager.PushScreen(backGroundScreen);
            ScreenManager.PushScreen(screen);
            screen.Scene.Children.Add(camera);
            screen.Scene.ActiveCamera = camera;
            // The look-at camera sits 3 units back along Z from the origin, facing the tank box.
            camera.LocalPosition = new Vector3(0, 0, -3f);
            screen.ProcessingPlayerInput += new EventHandler<ControllerInputEventArgs>(screen_ProcessingPlayerInput);
            screen.Updating += new EventHandler<UpdateEventArgs>(screen_Updating);
            screen.AfterDraw += new EventHandler<DrawEventArgs>(screen_AfterDraw);
            screen.SelectedPlayer = PlayerIndex.One; // start with the first player.  will change if someone pressed start
            
            ParticleSettings particles = new ParticleSettings();
            particles.TextureName = "Bubble";
            particles.MaxParticles = 100;
            particles.Duration = TimeSpan.FromSeconds(10);
            particles.MinHorizontalVelocity = 0;
            particles.MaxHorizontalVelocity = 0;
            particles.MinVerticalVelocity = 0;
            particles.MaxVerticalVelocity = 1;
            particles.Gravity = new Vector3(0, .5f, 0);
            particles.EndVelocity = 0.075f;
            particles.MinRotateSpeed = 0;
            particles.MaxRotateSpeed = 0;

            particles.MinStartSize = 0.05f;
            particles.MaxStartSize = 0.1f;
            particles.MinEndSize = 0.15f;
            particles.MaxEndSize = 0.2f;

            // Called last so the base class runs its component setup and LoadContent after the
            // screens and events are in place.
            base.Initialize();
        }

        /// <summary>
        /// Scans every controller and acts on the first one with a matching press, returning at
        /// once so one frame triggers at most one action.
        /// </summary>
        void _mainMenu_ProcessingInput(object sender, InputEventArgs e)
        {
            InputManager input = e.InputManager;
            for (int i = 0; i < e.InputManager.Controllers.Length; i++)
            {
                // start selects player and start game
                if (input.Controllers[i].PressedButtons.Start == ButtonState.Pressed || input.Controllers[i].PressedButtons.A == ButtonState.Pressed)
                {
                    // Whoever dismisses the menu becomes the scene's player; popping the menu
                    // reveals the scene underneath.
                    screen.SelectedPlayer = (PlayerIndex)i;
                    ScreenManager.PopScreen();
                    SoundManager.Instance.PlayInstance("Bell");
                    return;
                }
                // back button goes to upsell
                if (input.Controllers[i].PressedButtons.Back == ButtonState.Pressed)
                {
                    // The menu is swapped for the upsell screen rather than stacked, so the stack
                    // depth stays the same.
                    ScreenManager.PopScreen();
                    ScreenManager.PushScreen(_upSell);
                    SoundManager.Instance.PlayInstance("Bell");
                    return;
                }
                if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                {
                    if (input.Controllers[i].PressedButtons.Y == ButtonState.Pressed)
                    {
                        SoundManager.Instance.PlayInstance("Bell");
                        ShowMarketPlace((PlayerIndex)i);
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Buttons mean different things depending on trial state: in trial Start or A opens the
        /// marketplace, B quits and Back returns to the main menu; after purchase Start or A
        /// returns to the menu and Back quits.
        /// </summary>
        void _upSell_ProcessingInput(object sender, InputEventArgs e)
        {
            InputManager input = e.InputManager;
            // Guide.IsTrialMode is read on every call, so the mapping changes as soon as the game
            // is bought.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                for (int i = 0; i < e.InputManager.Controllers.Length; i++)
                {
                    // start shows the marketplace
                    if (input.Controllers[i].PressedButtons.Start == ButtonState.Pressed || input.Controllers[i].PressedButtons.A == ButtonState.Pressed)
                    {
                        SoundManager.Instance.PlayInstance("Bell");
                        ShowMarketPlace((PlayerIndex)i);
                        return;
                    }
                    // when in trial, B button exits
                    if (input.Controllers[i].PressedButtons.B == ButtonState.Pressed)
                    {
                        SoundManager.Instance.PlayInstance("Bell");
                        Exit();
                        return;
                    }
                    if (input.Controllers[i].PressedButtons.Back == ButtonState.Pressed)
                    {
                        SoundManager.Instance.PlayInstance("Bell");
                        ScreenManager.PopScreen();
                        ScreenManager.PushScreen(_mainMenu);
                        return;
                    }
                }

            }
            else
            {
                for (int i = 0; i < e.InputManager.Controllers.Length; i++)
                {
                    // start returns to the main menu
                    if (input.Controllers[i].PressedButtons.Start == ButtonState.Pressed || input.Controllers[i].PressedButtons.A == ButtonState.Pressed)
                    {
                        SoundManager.Instance.PlayInstance("Bell");
                        ScreenManager.PopScreen();
                        ScreenManager.PushScreen(_mainMenu);
                        return;
                    }
                    // back exits
                    if (input.Controllers[i].PressedButtons.Back == ButtonState.Pressed)
                    {
                        SoundManager.Instance.PlayInstance("Bell");
                        Exit();
                        return;
                    }
                }
            }

        }
        /// <summary>
        /// Draws the three water sprite layers over the scene each frame, placed vertically by
        /// WaterLevel and scrolled sideways by waterSlide.
        /// </summary>
        void screen_AfterDraw(object sender, DrawEventArgs e)
        {
            // Fraction of the tank that is empty, so the water top moves down the screen as this
            // grows.
            float percent = 1 - WaterLevel;

            int backBufferWidth = GraphicsDevice.PresentationParameters.BackBufferWidth;
           
            // The sprite height: 1.25 times the back buffer height, so 720
            // gives 900. The extra quarter lets the water sprites rise a quarter screen above the
            // top when the tank is full.
            int spriteHeight = (int)(GraphicsDevice.PresentationParameters.BackBufferHeight * 1.25f);

            // Height the vertical offset is measured against; spriteHeight is this scaled by 1.25.
            int smearHeight = GraphicsDevice.PresentationParameters.BackBufferHeight;

            GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            GraphicsDevice.RenderState.DepthBufferEnable = true;
            GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            GraphicsDevice.RenderState.DepthBufferFunction = CompareFunction.LessEqual;

            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.FrontToBack, SaveStateMode.None);
            Color color = new Color(Color.Aquamarine, 0.05f);
            // Indexes waterSlide by sprite index, so no more than three water sprites can be
            // loaded.
            for (int i = 0; i < _waterSprites.Count; i++)
            {
                float slide = waterSlide[i];
                // Reversing the middle layer's fraction makes it scroll the opposite way to the
                // other two.
                if (i == 1) slide = 1 - slide;
                // With a 1280 wide buffer and slide 0.25 this gives 320, so the two copies below
                // cover -960 to 320 and 320 to 1600, leaving no gap across the screen.
                int sideOffset = (int)(backBufferWidth * slide);

                // For a 720 high buffer: full water (percent 0) gives -180, half gives 270 and
                // empty (percent 1) gives 720, the bottom edge.
                int topOffset = (int)(smearHeight * 1.25f * percent - smearHeight * 0.25f);
                // The left copy fills what the right copy leaves uncovered as sideOffset moves, so
                // the layer wraps seamlessly.
                SpriteBatch.Draw(_waterSprites[i],
                    new Rectangle(sideOffset - backBufferWidth, topOffset, backBufferWidth, spriteHeight), color);
                    
                SpriteBatch.Draw(_waterSprites[i],
                    new Rectangle(sideOffset, topOffset, backBufferWidth, spriteHeight), color);
            }
            SpriteBatch.End();
        }

        /// <summary>
        /// Each frame, any food in the scene that no swimmer is targeting gets swimmers sent to it,
        /// for example after its earlier chasers were diverted or could not go.
        /// </summary>
        void screen_Updating(object sender, UpdateEventArgs e)
        {
            foreach (Entity entity in screen.Scene.Children)
            {
                if (entity is FoodEntity)
                {
                    FoodEntity food = (FoodEntity)entity;
                    bool found = false;
                    foreach (Swimmer swimmer in _avatars)
                    {
                        if (swimmer.TargetingFood(food))
                        {
                            found = true;
                            break;
                        }
                    }
                    // SwimToFood may send nobody, for example when every picked swimmer is
                    // flailing, so the same food is retried on later frames.
                    if (!found) SwimToFood(food);
                }
            }
            // The layers scroll at 1, 3 and 5 screen widths per second.
            waterSlide[0] += (float)e.GameTime.ElapsedGameTime.TotalSeconds * 1;
            waterSlide[1] += (float)e.GameTime.ElapsedGameTime.TotalSeconds * 3;
            waterSlide[2] += (float)e.GameTime.ElapsedGameTime.TotalSeconds * 5;
            for (int i = 0; i < waterSlide.Length; i++)
            {
                // Dropping the whole part keeps each fraction in [0, 1); for example 1.3 becomes
                // 0.3.
                waterSlide[i] -= (int)waterSlide[i];
            }
            
        }

        /// <summary>
        /// Sends between one and three swimmers, picked at random from a shuffled copy, after the
        /// given food.
        /// </summary>
        public void SwimToFood(FoodEntity food)
        {
            // select a few random swimmers to swim to the food.
            int count = rand.Next(1, 4);
            var swimmers = _avatars.ToArray();
            swimmers.Randomize(rand);
            for (int i = 0; i < count && i < swimmers.Length; i++)
            {
                Swimmer swimmer = swimmers[i];
                // Skipped swimmers still use up a pick, so fewer than count may actually go,
                // possibly none.
                if (swimmer.Flailing || swimmer.AboveWaterLine) continue;
                swimmer.SwimToFood(food);
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Once the game is bought, swaps the trial menu and upsell images for the full ones;
            // the image checks make each swap happen only once.
            if (!Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                if (_mainMenu.Image == _trialMenuImage)
                {
                    _mainMenu.Image = _mainMenuImage;
                }
                // If the player is looking at the trial upsell when the purchase completes, it is
                // replaced with the main menu so the stale offer isn't left showing.
                if (_upSell.Image == _upSellImage)
                {
                    _upSell.Image = _aaUpSellImage;
                    // if showing upsell to the user, force transition
                    if (ScreenManager.CurrentScreen == _upSell)
                    {
                        ScreenManager.PopScreen();
                        ScreenManager.PushScreen(_mainMenu);
                    }
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Handles the selected player's controller on the scene: Start and Back open the menu
        /// screens, B drops food, A speeds swimmers up, and triggers either ring a bell (trial) or
        /// control water and hook.
        /// </summary>
        void screen_ProcessingPlayerInput(object sender, ControllerInputEventArgs e)
        {
            if (e.Controller.PressedButtons.Start == ButtonState.Pressed)
            {
                ScreenManager.PushScreen(_mainMenu);
                SoundManager.Instance.PlayInstance("Bell");
                return;
            }
            if (e.Controller.PressedButtons.Back == ButtonState.Pressed)
            {
                ScreenManager.PushScreen(_upSell);
                SoundManager.Instance.PlayInstance("Bell");
                return;
            }
            // B drops lunch in
            if (e.Controller.PressedButtons.B == ButtonState.Pressed)
            {
                // Food is capped at one more than the number of free swimmers: with 10 swimmers
                // and 11 food items the first food found is removed before the new one is added,
                // keeping the total at 11.
                int count = 0;
                FoodEntity firstFood = null;
                foreach (Entity entity in screen.Scene.Children)
                {
                    if (entity is FoodEntity)
                    {
                        count++;
                        if (firstFood == null) firstFood = (FoodEntity)entity;
                    }
                }
                if (count > _avatars.Count)
                {
                    firstFood.RemoveFromParent();
                }
                var food = MakeRandomFood();
                food.EnableDefaultLighting();
                screen.Scene.Children.Add(food);
                // The food starts high above the tank so DropInTankAction can bring it down into
                // view.
                food.LocalPosition = new Vector3(0, 100, 0);
                food.ActionQueue.Enqueue(new DropInTankAction());
                SwimToFood(food);
            }
            if (e.Controller.PressedButtons.A == ButtonState.Pressed)
            {
                SoundManager.Instance.PlayInstance("Tap");
                foreach (Swimmer swimmer in _avatars)
                {
                    swimmer.SpeedUp();
                }
            }
            // In trial mode the water and hook controls below are never reached.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode) // only 2 options when in trial mode
            {
                if (e.Controller.PressedButtons.Y == ButtonState.Pressed)
                {
                    ShowMarketPlace(e.Controller.PlayerIndex);
                }
                // dong on left and right trigger
                if ((e.Controller.LastState.Triggers.Left < 0.5f && e.Controller.CurrentState.Triggers.Left >= 0.5f) ||
                    (e.Controller.LastState.Triggers.Right < 0.5f && e.Controller.CurrentState.Triggers.Right >= 0.5f))
                {
                    // Comparing last and current states makes the sound fire only on the frame a
                    // trigger crosses halfway, not while it is held.
                    SoundManager.Instance.PlayInstance("Dong");
                    return;
                }
            }
            else
            {
                float prevLevel = WaterLevel;

                // due to weirdness with ued level of the triggers, mult by 2 and subtract 1.
                float amount = e.Controller.CurrentState.Triggers.Right * -2 + 1;
                // Right trigger released gives +1, so the tank fills one full level per second;
                // half pressed gives 0; fully pressed gives -1, halved to -0.5, so draining is
                // half as fast.
                if (amount < 0) amount /= 2; // make filling faster than draining.
                // Scaled by frame time; at 60 frames per second with the trigger released the
                // level rises by about 0.0167 per frame.
                WaterLevel += (float)(amount * e.GameTime.ElapsedGameTime.TotalSeconds);
                
                // clamp between 0 & 1
                if (WaterLevel < 0) WaterLevel = 0;
                else if (WaterLevel > 1) WaterLevel = 1;

                // Only one of the fill and drain cues runs at a time, and both stop when the level
                // holds still or hits a clamp.
                if (WaterLevel < prevLevel)
                {
                    // draining
                    if (fillCue.IsPlaying) fillCue.Stop(AudioStopOptions.Immediate);
                    if (!DrainCue.IsPlaying)
                    {
                        // A fresh cue is fetched each time, because an XNA cue that has been
                        // stopped cannot be played again.
                        DrainCue = SoundManager.Instance.GetCue("Drain");
                        DrainCue.Play();
                    }
                }
                else if (WaterLevel > prevLevel)
                {
                    // filling
                    if (DrainCue.IsPlaying) DrainCue.Stop(AudioStopOptions.Immediate);
                    if (!fillCue.IsPlaying)
                    {
                        fillCue = SoundManager.Instance.GetCue("Fill");
                        fillCue.Play();
                    }
                }
                else
                {
                    // level staying the same
                    if (DrainCue.IsPlaying)  DrainCue.Stop(AudioStopOptions.Immediate);
                    if (fillCue.IsPlaying) fillCue.Stop(AudioStopOptions.Immediate);
                }

                // Left trigger maps to hook speed: released gives +1, tripled to 3, so the hook
                // reels up at 6 units per second; fully pressed gives -1, lowering at 2; half
                // pressed stops it.
                float value = e.Controller.CurrentState.Triggers.Left;
                bool playing = true;

                // left trigger lowers the hook
                value = value * -2 + 1;
                if (value > 0) value *= 3; // reel in faster...

                // Velocity is set every frame from the trigger and then overridden below when the
                // hook hits either limit.
                _fishHook.WorldVelocity = new Vector3(0, value * 2, 0);
                Vector3 pos = _fishHook.LocalPosition;
                // Upper matches the hook's start height set in LoadContent; the exact equality
                // tests below work because the hook is snapped to these values.
                float upper = 4;
                float lower = -1;
                // if it's at rest at the top and we move down
                if (_fishHook.LocalPosition.Y == upper)
                {
                    // A hook resting at the top makes no reel sound; pressing down from rest baits
                    // it first.
                    playing = false;
                    if (value < 0)
                    {
                        _fishHook.BaitHook();
                    }
                    
                }
                // if it's above the water, stop it.
                if (_fishHook.LocalPosition.Y  > upper )
                {
                    // Snaps the hook back to the top, stops it and ends any catch there.
                    playing = false;
                    pos.Y = upper;
                    _fishHook.LocalPosition = pos;
                    _fishHook.WorldVelocity = Vector3.Zero;
                    // if there was a player hooked, set up the action to return to where they were
                    if (_hookedAvatar != null && _hookedAvatar.CurrentAction is HookedAction )
                    {
                        // A caught swimmer is taken out of the scene, given a new random look and
                        // fresh actions, then dropped back in as if new, after a random wait of 2
                        // to 7 seconds.
                        Swimmer swimmer = _hookedAvatar;
                        _hookedAvatar = null;
                        swimmer.RemoveFromParent();
                        swimmer.MakeRandom();
                        swimmer.SetMouth();
                        swimmer.ResetActions();
                        // DropInSwimmer adds the swimmer back to _avatars, and _hookedAvatar is
                        // already null, so the line below doesn't add it twice.
                        DropInSwimmer(swimmer);
                        swimmer.InjectAction(new WaitAction(TimeSpan.FromSeconds(rand.RandomDouble(2,7))));
                    }
                    // Also clears a swimmer that was heading for the hook but never reached
                    // HookedAction, and gives it back to _avatars, which it left when picked.
                    if (_hookedAvatar != null) _avatars.Add(_hookedAvatar);
                    _hookedAvatar = null;
                }
                else
                {
                    // check to see if the _hooked_avatar is still targeting the hook
                    if (_hookedAvatar != null && !_hookedAvatar.TargetingHook())
                    {
                        // The chasing swimmer gave up on the hook, so it returns to the free pool
                        // and the slot opens for another.
                        _avatars.Add(_hookedAvatar);
                        _hookedAvatar = null;
                    }
                    // if it's not above the water, there is no hooked avatar,
                    //  and the catch timer has run out, find a swimmer to go after the hook
                    if (_fishHook.LocalPosition.Y  < upper && _hookedAvatar == null
                        && _fishHook.CatchTimer <= TimeSpan.Zero)
                    {
                        {
                            // Only a non-flailing swimmer already in a SwimToPointAction is
                            // picked, which excludes swimmers still dropping in, waiting or
                            // eating; if none qualifies, another try is made next frame.
                            var swimmers = _avatars.ToArray();
                            swimmers.Randomize(rand);
                            foreach (var swimmer in swimmers)
                            {
                                if (swimmer.Flailing) continue;
                                if (swimmer.CurrentAction != null && swimmer.CurrentAction is SwimToPointAction)
                                {
                                    swimmer.SwimToFood(_fishHook);
                                    _hookedAvatar = swimmer;
                                    // Taking the chaser out of _avatars keeps food dispatch from
                                    // sending it elsewhere while it goes for the hook.
                                    _avatars.Remove(_hookedAvatar);
                                    break;
                                }
                            }
                        }
                    }
                    // if it's below the bottom, stop it.
                    if (_fishHook.LocalPosition.Y  < lower)
                    {
                        // Clamps the hook to the bottom limit and stops it.
                        playing = false;
                        pos.Y = lower;
                        _fishHook.LocalPosition = pos;
                        _fishHook.WorldVelocity = Vector3.Zero;
                        
                    }
                    // if it's at the bottom and we move down
                    if (_fishHook.LocalPosition.Y == lower && _fishHook.WorldVelocity.Y < 0)
                    {
                        // Holding the trigger down at the bottom keeps the hook still instead of
                        // letting it sink past the limit.
                        playing = false;
                        _fishHook.WorldVelocity = Vector3.Zero;
                    }
                    
                }
                // if it's barely moving
                if (Math.Abs(_fishHook.WorldVelocity.Y) < 1) playing = false;
                // The reel sound is paused rather than stopped, so the same cue can resume when
                // the hook moves again.
                if (playing)
                {
                    if (!reelSound.IsPlaying) reelSound.Play();
                    if (reelSound.IsPaused) reelSound.Resume();
                    
                }
                else
                {
                    if (reelSound.IsPlaying && !reelSound.IsPaused) reelSound.Pause();
                }
                // Ambient volume follows the fill level, silent at empty and full at 1.
                ambientCat.SetVolume(WaterLevel);

                float leftMotor = 0;
                float rightMotor = 0;
                // The left motor rumbles at half strength only while a swimmer is actually on the
                // hook, not while it is still swimming to it.
                if (_hookedAvatar != null && _hookedAvatar.CurrentAction is HookedAction)
                {
                    leftMotor = 0.5f;
                }
                e.Controller.SetVibration(leftMotor, rightMotor);
            }
        }

        /// <summary>
        /// Created in LoadContent; fillCue and DrainCue are replaced with new cues each time they
        /// restart.
        /// </summary>
        Cue backgroundSound;
        Cue reelSound;
        Cue fillCue;
        Cue DrainCue;
        AudioCategory ambientCat;

        /// <summary>
        /// Plays the chomp on every arrival; reaching the hook puts the assigned chaser into
        /// HookedAction, while reaching any other target removes that target from the scene.
        /// </summary>
        public void SwimmerArrived(Swimmer swimmer, Entity target)
        {
            SoundManager.Instance.PlayInstance("Chomp");
            if (target is FishHook)
            {
                // check to see if this is the hookedAvatar
                if (_hookedAvatar == swimmer)
                {
                    // Clearing queued actions first makes HookedAction the swimmer's next action.
                    _hookedAvatar.ResetActions();
                    _hookedAvatar.ActionQueue.Enqueue(new HookedAction(_fishHook));
                }
            }
            else
            {
                // Once food is gone from the scene, screen_Updating stops dispatching swimmers to
                // it.
                target.RemoveFromParent();
            }
        }
        /// <summary>
        /// Picks a point inside the screen box with Y kept at least 0.5 above the floor and 0.5
        /// below the water; at level 0.5 the water height is 0, so Y lies between -1.5 and -0.5.
        /// </summary>
        public Vector3 GetRandomPosition()
        {
            Vector3 ret = new Vector3();
            ret.X = (float)rand.RandomDouble(screenMin.X, screenMax.X);
            ret.Y = (float)rand.RandomDouble(screenMin.Y + 0.5f, WaterHeight - 0.5f);
            // When the water is low the upper bound drops below the lower one, and any result
            // under the floor margin is pulled up to -1.5.
            if (ret.Y < screenMin.Y + 0.5f) ret.Y = screenMin.Y + 0.5f;
            ret.Z = (float)rand.RandomDouble(screenMin.Z, screenMax.Z);
            return ret;
        }
        /// <summary>
        /// Trial players only ever get the first food model; the full game picks any of the loaded
        /// ones.
        /// </summary>
        public FoodEntity MakeRandomFood()
        {
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                return new FoodEntity(_foodModels[0]);
            }
            else
            {
                return new FoodEntity(_foodModels[rand.Next(_foodModels.Count)]);
            }
        }
        Texture2D _mainMenuImage;
        Texture2D _trialMenuImage;
        Texture2D _upSellImage;
        Texture2D _aaUpSellImage;
        MenuScreen _mainMenu;
        MenuScreen _upSell;

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Sound cues and the ambient category are fetched only after the sound bank is loaded.
            SoundManager.Instance.Load("Sounds");
            backgroundSound = SoundManager.Instance.GetCue("Aquarium");
            reelSound = SoundManager.Instance.GetCue("Reel");
            ambientCat = SoundManager.Instance.GetCatagory("Ambient");
            fillCue = SoundManager.Instance.GetCue("Fill");
            DrainCue = SoundManager.Instance.GetCue("Drain");

            backGroundScreen.BackgroundImage = Content.Load<Texture2D>("background");

            animManager = AvatarAnimationManager.Load(Content);

            _foodModels.Add(Content.Load<Model>("Food1"));
            _foodModels.Add(Content.Load<Model>("Food2"));
            _foodModels.Add(Content.Load<Model>("Donut"));
            _foodModels.Add(Content.Load<Model>("Bananna"));

            _fishHookModel = Content.Load<Model>("FishHook");
            _fishHook = new FishHook(_fishHookModel);
            _fishHook.Lighting = false;
            // The hook starts at the upper limit of 4 used by the input handler, so it begins at
            // rest.
            _fishHook.LocalPosition = new Vector3(0, 4, 0);

            BubbleModel = Content.Load<Model>("Bubble");

            screen.Scene.Children.Add(_fishHook);

            _waterSprites.Add(Content.Load<Texture2D>("Water1"));
            _waterSprites.Add(Content.Load<Texture2D>("Water2"));
            _waterSprites.Add(Content.Load<Texture2D>("Water3"));

            _mainMenuImage = LoadLocalizedImage("FullMenu");
            _aaUpSellImage = LoadLocalizedImage("AAUpsell");
            // The trial images are loaded only in trial mode; otherwise their fields stay null and
            // the image checks in Update never match.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                _trialMenuImage = LoadLocalizedImage("TrialMenu");
                _upSellImage = LoadLocalizedImage("Upsell");
                _mainMenu = new MenuScreen(SpriteBatch, _trialMenuImage);
                _upSell = new MenuScreen(SpriteBatch, _upSellImage);
            }
            else
            {
                _mainMenu = new MenuScreen(SpriteBatch, _mainMenuImage);
                _upSell = new MenuScreen(SpriteBatch, _aaUpSellImage);
            }
            _mainMenu.ProcessingInput += new EventHandler<InputEventArgs>(_mainMenu_ProcessingInput);
            _upSell.ProcessingInput += new EventHandler<InputEventArgs>(_upSell_ProcessingInput);
            // Pushed last so the main menu opens above the scene, and dismissing it picks the
            // controlling player.
            ScreenManager.PushScreen(_mainMenu);
            base.LoadContent();
        }
        /// <summary>
        /// Places a swimmer high above the tank, adds it to the scene and the free list, and starts
        /// its drop followed by a swim to a random point.
        /// </summary>
        public Swimmer DropInSwimmer(Swimmer avatar)
        {
            avatar.LocalPosition = new Vector3(0, 100, 0);
            avatar.AnimationSpeed = 1;
            screen.Scene.Children.Add(avatar);
            _avatars.Add(avatar);
            avatar.DropIn();
            // Physics is turned off after DropIn so the queued actions drive the movement.
            avatar.DoPhysics = false;
            avatar.SwimToRandomLocation();
            return avatar;
        }
        protected override void OnFirstFrame()
        {
            // When this filter returns true, the first frame sets nothing up: no swimmers, no
            // background sound and no base call.
            if (RBlock.Filter(this, new DateTime(2010, 01, 01)))
            {
                return;
            }
            // Ten swimmers enter, each waiting a random 0 to 5 seconds first so they don't all
            // drop in together.
            for (int i = 0; i < 10; i++)
            {
                var swimmer = DropInSwimmer(new Swimmer(animManager));
                swimmer.InjectAction(new WaitAction(TimeSpan.FromSeconds(rand.RandomDouble(0, 5))));
            }
            backgroundSound.Play();
            base.OnFirstFrame();
        }
    }
}
