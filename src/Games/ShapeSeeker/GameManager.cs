/*
 * Runs a timed shape-finding game: levels are grouped in blocks, each level has trials, and each
 * trial lists element types whose shapes, directions and motion are randomised. When OnGUI sees
 * the levelSelect state, it calls LoadLevel. LoadLevel calls StartTrial, which builds element
 * data, places sprites and colliders without overlap, and switches to playing. A key press or GUI
 * button then calls FinishTrial, and Update either starts the next trial or scores the level and
 * awards stars. The methods share currentLevel, currentTrial, correctDir, correctIsRotating,
 * generatedElements, occupied and measuredTime. Start must run before any trial because it
 * computes the play-area size, button rectangles, screen offsets and the stars list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using UnityEngine;

namespace Games.ShapeSeeker
{
    public class GameManager : MonoBehaviour 
    {
        /// <summary>
        /// Usual flow is levelSelect, then preparation, then playing, then trialResult, then either
        /// playing again or levelResult; failed special trials can also go back to preparation or
        /// levelSelect from trialResult.
        /// </summary>
        public enum GameState { levelSelect, preparation, playing, trialResult, levelResult };

        [System.Serializable]
        public class ElementType
        {
            /// <summary>
            /// movingYes always gets a random unit velocity, movingNo never does, and random gets
            /// one with a one-in-two chance in AddToListToBeGenerated.
            /// </summary>
            public enum Moving
            {
                movingYes,
                movingNo,
                random
            }

            /// <summary>
            /// Each value picks a range of Direction values by integer cast: dirUpDown gives up or
            /// down (0..1), dirLeftRight gives right or left (2..3), dirAny gives the first four
            /// (0..3), rot gives clockwise or antiClockwise (4..5) and any gives all six.
            /// </summary>
            public enum RotDirs
            {
                dirUpDown,
                dirLeftRight,
                dirAny,
                rot,
                any
            }

            public Games.ShapeSeeker.GameManager.CircleShape shape;
            public RotDirs rotDir;
            public Moving moving;
            /// <summary>
            /// Copies are drawn inclusively from minCopies to maxCopies; if maxCopies is not above
            /// minCopies, minCopies is used, and a type with both at zero is skipped entirely.
            /// </summary>
            public int minCopies;
            public int maxCopies;
        }

        [System.Serializable]
        public class GeneratedElementData
        {
            public GeneratedElementData(Direction facingDirection, CircleShape shape, Vector2 moving)
            {
                this.facingDirection = facingDirection;
                this.shape = shape;
                this.moving = moving;
            }

            public Direction facingDirection;
            public CircleShape shape;
            /// <summary>
            /// Either a zero vector for a static element or a unit vector in a random whole-degree
            /// direction; its magnitude decides both the bounding-box size and where the entry is
            /// inserted in generatedElements.
            /// </summary>
            public Vector2 moving;
        }

        [System.Serializable]
        public class Block
        {
            public int requiredStars;
            public bool visible;
            public List<Level> levels;
        }

        [System.Serializable]
        public class Level
        {
            /// <summary>
            /// Used as the lookup key in LoadLevel and, minus one, as the index into stars, so
            /// levels are expected to be numbered from 1 upward.
            /// </summary>
            public int number;
            /// <summary>
            /// Special levels play trials in list order, one per entry, with a time limit; other
            /// levels replay trials[0] numberOfTrials times, each with a fresh random layout.
            /// </summary>
            public bool special;
            public int numberOfTrials;

            public List<Trial> trials;
        }

        [System.Serializable]
        public class Trial
        {
            public CircleShape correctShape;
            /// <summary>
            /// How many correct-shape entries receive the correct direction; zero means a random
            /// count chosen in GenerateElementsData.
            /// </summary>
            public int numberOfCorrect = 1;
            public List<ElementType> elementTypes;
        }

        /// <summary>
        /// The declaration order is load-bearing: random ranges cast to Direction rely on up=0,
        /// down=1, right=2, left=3, clockwise=4 and antiClockwise=5, and correctDir stores these
        /// integers.
        /// </summary>
        public enum Direction { up, down, right, left, clockwise, antiClockwise };
        public enum CircleShape { blueCircle, yellowCircle, blueSquare};

        private enum TrialResult { correct, incorrect, tooLate}; 
        /// <summary>
        /// The play area in world units, set in Start to a tenth of width and height; with the
        /// defaults this is 102.4 by 57.6.
        /// </summary>
        public float scaledScreenW;
        public float scaledScreenH;
        /// <summary>
        /// The reference resolution in pixels that buttonRect is expressed in; it is also divided
        /// by 10 to get world units.
        /// </summary>
        public int width = 1024;
        public int height = 576;

        [HideInInspector]
        public List<int> stars;

        public GameState currentState;

        [HideInInspector]
        public List<GeneratedElementData> generatedElements;      

        public GUISkin skin;
        public Camera mainCam;
        public int pickLevel;
        public int rotSpeed;
        public int movSpeed;
        public int elementDiameter;
        public int totalStars;
        public GameObject shapeQuad;
        public GameObject backgroundPlane;
        public Color blueColour;
        public Color yellowColour;
        public Sprite circleSprite;
        public Sprite squareSprite;
        public Rect buttonRect;
        public List <Block> blocks;

        public System.Random r = new System.Random();
        /// <summary>
        /// Null while generation is still undecided; true means the correct answer is a rotation
        /// and false means it is up or down. OnGUI reads it to choose the button labels.
        /// </summary>
        bool ? correctIsRotating;
        /// <summary>
        /// Seconds since the last ChangeState call; it times trials, the result pause and the
        /// special-level time bar.
        /// </summary>
        float measuredTime;
        float timeSum;
        int currentTrialNb;
        /// <summary>
        /// The Direction value, as an int, that the correct elements share; the button handlers
        /// compare against it.
        /// </summary>
        int correctDir;
        int correctAns;
        int awardedStars;
        /// <summary>
        /// The letterbox margin in pixels on one side, computed in Start when the screen aspect
        /// differs from width:height.
        /// </summary>
        int screenOffsetW;
        int screenOffsetH;
    
        public Level currentLevel;
        Trial currentTrial;
        TrialResult trialResult;

        /// <summary>
        /// World-space boxes already taken in the current trial, including boxes of elements that
        /// could not be placed; DestroyTrial clears it.
        /// </summary>
        protected List<Rect> occupied = new List<Rect>();

        GameObject horizontalBorder;
        GameObject verticalBorder;
        GameObject leftButtonObj;
        GameObject rightButtonObj;

        /// <summary>
        /// buttonRect converted to GUI screen pixels, with y measured from the top; it is
        /// recomputed at the start of every trial.
        /// </summary>
        Rect translatedButtonRect;
        List<bool> capturedCorrectAnswers;
        List<float> capturedTimes;

        /// <summary>
        /// The button areas in world units, mirrored left and right in Start; elements are kept off
        /// them, and they also get colliders.
        /// </summary>
        Rect leftButton;
        Rect rightButton;

        /// <summary>
        /// A single 1x1 texture reused for the time bar, recoloured every OnGUI call.
        /// </summary>
        Texture2D timeBarTex;

        /// <summary>
        /// Searches every block in order, and the first level whose number matches wins. It resets
        /// the answer and time lists and the trial counter before starting trial 0. If no level
        /// matches, it returns false and leaves the state unchanged.
        /// </summary>
        private bool LoadLevel(int levelNb)
        {
            foreach (Block b in blocks)
            {
                foreach (Level l in b.levels)
                {
                    if (l.number == levelNb)
                    {
                        currentLevel = l;
                        capturedCorrectAnswers = new List<bool>();
                        capturedTimes = new List<float>();
                        currentTrialNb = 0;
                        StartTrial();
                        return true;
                    }
                }
            }
            return false;
        }

        void StartTrial()
        {
            // currentTrialNb picks the trial only in special levels; otherwise the counter only
            // counts repeats of trials[0].
            if (currentLevel.special)
            {
                currentTrial = currentLevel.trials[currentTrialNb];
            }
            else
            {
                currentTrial = currentLevel.trials[0];
            }
            // Elements are generated before the switch to playing, so the layout already exists on
            // the first playing frame.
            GenerateElementsData();
            translatedButtonRect = new Rect(buttonRect);
            // Scales from reference pixels to the screen. For example, on a 1920x1080 screen with
            // zero offsets, the factor is 1920/1024 = 1.875, so an x of 100 becomes 187.5, and the
            // offset is added afterwards.
            translatedButtonRect.x *= (float)(Screen.width - screenOffsetW * 4) / (float)width;
            translatedButtonRect.x += screenOffsetW;
            translatedButtonRect.y *= (float)(Screen.height - screenOffsetH * 4) / (float)height;
            translatedButtonRect.y += screenOffsetH;
            translatedButtonRect.width *= (float)(Screen.width - screenOffsetW * 4) / (float)width;
            translatedButtonRect.height *= (float)(Screen.height - screenOffsetH * 4) / (float)height;
            // buttonRect's y is measured from the bottom, but GUI rects grow downward from the
            // top, so the rect is flipped here.
            translatedButtonRect.y = Screen.height - translatedButtonRect.y - translatedButtonRect.height;
            ChangeState(GameState.playing);
        }

        /// <summary>
        /// Works in two phases. In the first loop, every distractor, meaning a wrong shape or a
        /// correct shape restricted to left/right, gets its direction at once. Correct-shape
        /// candidates are queued in toGenerate, and the first candidate may decide whether the
        /// answer rotates. After correctDir is chosen, the candidates whose range forces an outcome
        /// are resolved. The remaining ones are then given correctDir at random until maxCorrect is
        /// reached, and the rest get directions that cannot match.
        /// </summary>
        private void GenerateElementsData()
        {
            correctIsRotating = null;
            List<int> toGenerate = new List<int>();
            // Used to repeat the same element type: the loop index is stepped back while copies
            // exceeds the repeats so far. Because copies is drawn again on every pass, with a
            // range the loop stops at the first draw not above the count. For example,
            // minCopies=maxCopies=3 gives exactly three entries.
            int consecutiveCopies = 1;
            bool allowClockwiseCorrect = false;

            for (int i = 0; i < currentTrial.elementTypes.Count; i++)
            {
                if (currentTrial.elementTypes[i].minCopies==0 && currentTrial.elementTypes[i].maxCopies == 0)
                {
                    continue;
                }
                // A correct shape limited to left/right is treated as a distractor, because the
                // only answers are up/anticlockwise and down/clockwise.
                if (currentTrial.elementTypes[i].shape == currentTrial.correctShape && currentTrial.elementTypes[i].rotDir != ElementType.RotDirs.dirLeftRight)
                {
                    toGenerate.Add(i);
                    if (correctIsRotating == null)
                    {
                        if (currentTrial.elementTypes[i].rotDir == ElementType.RotDirs.rot)
                        {
                            correctIsRotating = true;
                        }
                        else if (currentTrial.elementTypes[i].rotDir == ElementType.RotDirs.dirUpDown)
                        {
                            correctIsRotating = false;
                        }
                        else if (currentTrial.elementTypes[i].rotDir == ElementType.RotDirs.dirAny)
                        {
                            // Draws n in 0..3, which fixes a linear answer half the time;
                            // otherwise correctIsRotating stays null for a later type or the
                            // fallback below.
                            int n = r.Next(0, 4);
                            if (n < 2)
                            {
                                correctIsRotating = false;
                            }
                        }
                        //if dir any or any -> random
                        else if (currentTrial.elementTypes[i].rotDir == ElementType.RotDirs.any)
                        {
                            allowClockwiseCorrect = true;
                            // Draws n in 0..5: 0-1 fixes a linear answer, 4-5 fixes a rotating
                            // answer, and 2-3 leaves it undecided. This branch also lets the
                            // fallback choose a rotation.
                            int n = r.Next(0, 6);
                            if (n < 2)
                            {
                                correctIsRotating = false;
                            }
                            else if (n > 3)
                            {
                                correctIsRotating = true;
                            }
                        }
                    }
                }
                else
                {
                    // Distractors draw from their type's full range; correctDir is not chosen yet,
                    // so no exclusion is applied here.
                    switch (currentTrial.elementTypes[i].rotDir)
                    {
                        case ElementType.RotDirs.dirAny:
                            AddToListToBeGenerated(currentTrial.elementTypes[i], (Direction)r.Next(0, 4));
                            break;
                        case ElementType.RotDirs.dirLeftRight:
                            AddToListToBeGenerated(currentTrial.elementTypes[i], (Direction)r.Next(2, 4));
                            break;
                        case ElementType.RotDirs.dirUpDown:
                            AddToListToBeGenerated(currentTrial.elementTypes[i], (Direction)r.Next(0, 2));
                            break;
                        case ElementType.RotDirs.rot:
                            AddToListToBeGenerated(currentTrial.elementTypes[i], (Direction)r.Next(4, 6));
                            break;
                        case ElementType.RotDirs.any:
                            AddToListToBeGenerated(currentTrial.elementTypes[i], (Direction)r.Next(0, 6));
                            break;
                    }
                }
                // Both bounds are inclusive because Next's upper bound is exclusive; for example,
                // min 1 and max 3 draws from 1, 2 or 3.
                int copies;
                if (currentTrial.elementTypes[i].maxCopies <= currentTrial.elementTypes[i].minCopies)
                {
                    copies = currentTrial.elementTypes[i].minCopies;
                }
                else
                {
                    copies = r.Next(currentTrial.elementTypes[i].minCopies, currentTrial.elementTypes[i].maxCopies + 1);
                }
                if (copies>consecutiveCopies)
                {
                    i--;
                    consecutiveCopies++;
                }
                else
                {
                    consecutiveCopies = 1;
                }
            }
            // Counts entries given correctDir; maxCorrect starts as the trial's configured count.
            int correctGenerated = 0;
            int maxCorrect = currentTrial.numberOfCorrect;

            // Still undecided means no candidate fixed the kind of answer; it becomes a coin flip
            // only if an any-type candidate was seen, and is linear otherwise.
            if (correctIsRotating == null)
            {
                if (allowClockwiseCorrect)
                {
                    correctIsRotating = Convert.ToBoolean(r.Next(2));
                }
                else
                {
                    correctIsRotating = false;
                }
            }

            // With a rotating answer, rot candidates can only take clockwise or antiClockwise, so
            // all of them get correctDir. dirAny and dirUpDown candidates can only go linear, so
            // they can never match. Each removal is followed by stepping i back, so the next
            // queued index is not skipped.
            if (correctIsRotating == true)
            {
                correctDir = r.Next(4, 6);
                for (int i=0; i<toGenerate.Count; i++)
                {
                    int j = toGenerate[i];
                    if (currentTrial.elementTypes[j].rotDir == ElementType.RotDirs.rot)
                    {
                        AddToListToBeGenerated(currentTrial.elementTypes[j], (Direction)correctDir);
                        correctGenerated++;
                        // Remove takes the first occurrence of the value j; since duplicate queue
                        // entries refer to the same type, which copy goes does not matter.
                        toGenerate.Remove(j);
                        i--;
                    }
                    else
                    {
                        switch (currentTrial.elementTypes[j].rotDir)
                        {
                            case ElementType.RotDirs.dirAny:
                                AddToListToBeGenerated(currentTrial.elementTypes[j], (Direction)r.Next(0, 4));
                                toGenerate.Remove(j);
                                i--;
                                break;
                            case ElementType.RotDirs.dirUpDown:
                                AddToListToBeGenerated(currentTrial.elementTypes[j], (Direction)r.Next(0, 2));
                                toGenerate.Remove(j);
                                i--;
                                break;
                        }
                    }
                }
            }
            else if (correctIsRotating == false)
            {
                // With a linear answer, every dirUpDown candidate gets correctDir and rot
                // candidates get a rotation that cannot match; only dirAny and any candidates stay
                // queued.
                correctDir = r.Next(0, 2);
                for (int i=0; i<toGenerate.Count; i++)
                {
                    int j = toGenerate[i];
                    if (currentTrial.elementTypes[j].rotDir == ElementType.RotDirs.dirUpDown)
                    {
                        AddToListToBeGenerated(currentTrial.elementTypes[j], (Direction)correctDir);
                        correctGenerated++;
                        toGenerate.Remove(j);
                        i--;
                    }
                    else if (currentTrial.elementTypes[j].rotDir == ElementType.RotDirs.rot)
                    {
                        AddToListToBeGenerated(currentTrial.elementTypes[j], (Direction)r.Next(4, 6));
                        toGenerate.Remove(j);
                        i--;
                    }
                }
            }

            // Any candidates still queued have ranges that include correctDir, so the number of
            // correct ones is decided here.
            if (toGenerate.Count > 0)
            {
                if (currentTrial.numberOfCorrect==0)
                {
                    // Random total between 1 and all candidates. For example, with 2 already
                    // forced and 3 queued, Next(1, 6) gives 1..5, and a draw of 1 or 2 adds no
                    // further correct entries.
                    maxCorrect = r.Next(1, toGenerate.Count+correctGenerated+1);
                }
                // Picks queued candidates at random and gives them correctDir until maxCorrect is
                // reached or the queue is empty.
                while (maxCorrect > correctGenerated && toGenerate.Count>0)
                {
                    int j = r.Next(toGenerate.Count);
                    AddToListToBeGenerated(currentTrial.elementTypes[toGenerate[j]], (Direction)correctDir);
                    correctGenerated++;
                    toGenerate.Remove(toGenerate[j]);
                }
                if (toGenerate.Count>0)
                {
                    // The i-- and i++ cancel out, so each pass handles the first queued entry, and
                    // Remove shrinks the queue until it is empty.
                    for (int i = 0; i < toGenerate.Count; i--, i++)
                    {
                        int j = toGenerate[i];
                        if (correctIsRotating == true)
                        {
                            // Linear directions 0..3 can never equal a rotating correctDir of 4 or
                            // 5.
                            AddToListToBeGenerated(currentTrial.elementTypes[j], (Direction)r.Next(0, 4));
                        }
                        else
                        {
                            switch (currentTrial.elementTypes[j].rotDir)
                            {
                                case ElementType.RotDirs.any:
                                    // any draws from right, left, clockwise or antiClockwise, and
                                    // dirAny from right or left, so neither can equal an up or
                                    // down correctDir.
                                    AddToListToBeGenerated(currentTrial.elementTypes[j], (Direction)r.Next(2, 6));
                                    break;
                                case ElementType.RotDirs.dirAny:
                                    AddToListToBeGenerated(currentTrial.elementTypes[j], (Direction)r.Next(2, 4));
                                    break;
                            }
                        }
                        toGenerate.Remove(j);
                    }
                }
            }
            // Passes the shared field itself, so placement follows the order built by
            // AddToListToBeGenerated.
            GenerateElementsObjects(generatedElements);
        }

        /// <summary>
        /// Creates one element entry with an optional random velocity and fixes the placement
        /// order. Correct-shape entries facing correctDir go to the front, moving entries to index
        /// 1, and static distractors to the end. Earlier entries are placed first, while the screen
        /// is emptiest. The first entry of a trial is appended whatever it is, and entries made
        /// before correctDir is set compare against the previous trial's value.
        /// </summary>
        void AddToListToBeGenerated(ElementType elementType, Direction direction)
        {
            Vector2 moving = new Vector2(0,0);
            if (elementType.moving == ElementType.Moving.movingYes ||
                (elementType.moving == ElementType.Moving.random && r.Next(2)==0))
            {
                // Rotating Vector2.right by a random whole angle about the z axis gives a unit
                // vector pointing that way.
                moving = Quaternion.AngleAxis(r.Next(360), Vector3.forward) * Vector2.right;                 
            }
            if (generatedElements.Count > 0)
            {
                if (elementType.shape == currentTrial.correctShape && (int)direction == correctDir)
                {
                    generatedElements.Insert(0, (new GeneratedElementData(direction, elementType.shape, moving)));
                }
                else if (moving.magnitude > 0)
                {
                    generatedElements.Insert(1, (new GeneratedElementData(direction, elementType.shape, moving)));
                }
                else
                {
                    generatedElements.Add(new GeneratedElementData(direction, elementType.shape, moving));
                }
            }
            else
            {
                generatedElements.Add(new GeneratedElementData(direction, elementType.shape, moving));
            }
        }

        
        /// <summary>
        /// For each entry, starts from a random bounding box and scans for free space. On overlap
        /// with an occupied box or a button rect, it steps one box width right, wraps to the next
        /// row at the right edge and wraps back to the top at the bottom. Afterwards it builds
        /// kinematic edge colliders around the play area and box colliders on the buttons.
        /// </summary>
        void GenerateElementsObjects(List<GeneratedElementData> generatedElements) 
        {
            foreach(GeneratedElementData c in generatedElements)
            {
                int check = 0;
                Rect boundingBox = CreateBoundingBox(c);
                bool overlap;
                // Roughly how many boxes fit in the play area; for example, 102.4*57.6/(10*10)
                // gives 58 tries for a 10-unit box.
                int maxTry = (int)(scaledScreenW * scaledScreenH / (boundingBox.width * boundingBox.height));
                do
                {
                    overlap = false;
                    check++;
                    foreach (Rect occ in occupied)
                    {
                        if(boundingBox.Overlaps(occ))
                        {
                            overlap = true;
                            break;
                        }
                    }
                    if (leftButton.Overlaps(boundingBox) || rightButton.Overlaps(boundingBox))
                    {
                        overlap = true;
                    }
                    if (overlap)
                    {
                        boundingBox.x += boundingBox.width;
                        if (boundingBox.x >= scaledScreenW - boundingBox.width)
                        {
                            // Subtracts the usable width instead of resetting to zero, so the scan
                            // keeps its sub-box offset on the next row.
                            boundingBox.x -= scaledScreenW - boundingBox.width;
                            boundingBox.y += boundingBox.height;
                        }
                        if (boundingBox.y > scaledScreenH - boundingBox.height)
                        {
                            boundingBox.y -= scaledScreenH - boundingBox.height;
                        }
                    }
                    if (check > maxTry)
                    {
                        print("no empty space found, element destroyed");
                        break;
                    }
                } while (overlap);
                if (!overlap)
                {
                    // Spawns a copy of the shapeQuad prefab, hands it its data and diameter, and
                    // centres it on the found box, scaled to a quarter of elementDiameter.
                    GameObject newShapeQuad = Instantiate(shapeQuad);
                    newShapeQuad.GetComponent<Element>().data = c;
                    newShapeQuad.transform.localScale = new Vector3(elementDiameter*0.25f, elementDiameter*0.25f);
                    newShapeQuad.GetComponent<Element>().GM = this;
                    newShapeQuad.GetComponent<Element>().elementDiameter = elementDiameter;
                    newShapeQuad.transform.position = new Vector2(boundingBox.x + boundingBox.width / 2, boundingBox.y + boundingBox.height / 2);
                }
                // The box is recorded even when placement failed, so later elements still avoid
                // that spot.
                occupied.Add(boundingBox);
            }
            
            
            // The border object sits at the horizontal centre, so collider points from -W/2 to W/2
            // span 0..W in world x. This loop runs 10 units past the top and bottom edges; the
            // horizontal one below runs 10 past the sides.
            verticalBorder = new GameObject(); 
            verticalBorder.name = "verticalBorder";          
            verticalBorder.transform.position = new Vector3(scaledScreenW /2, 0, 0);
            verticalBorder.AddComponent<Rigidbody2D>();
            verticalBorder.GetComponent<Rigidbody2D>().isKinematic = true;
            verticalBorder.AddComponent<EdgeCollider2D>();
            // Reset restores the collider's defaults before its points are replaced with the
            // rectangle outline.
            verticalBorder.GetComponent<EdgeCollider2D>().Reset();
            verticalBorder.GetComponent<EdgeCollider2D>().points = new Vector2[] {
                new Vector2(-scaledScreenW / 2 , -10), new Vector2(scaledScreenW/2,-10),
                new Vector2(scaledScreenW /2,scaledScreenH +10), new Vector2(-scaledScreenW /2 ,scaledScreenH +10),
                new Vector2(-scaledScreenW / 2, -10)
            };
            verticalBorder.GetComponent<EdgeCollider2D>().sharedMaterial = new PhysicsMaterial2D("bouncyMaterial");

            horizontalBorder = new GameObject();
            horizontalBorder.name = "horizontalBorder";
            horizontalBorder.transform.position = new Vector3(scaledScreenW / 2, 0, 0);            
            horizontalBorder.AddComponent<Rigidbody2D>();
            horizontalBorder.GetComponent<Rigidbody2D>().isKinematic = true;
            horizontalBorder.AddComponent<EdgeCollider2D>();
            horizontalBorder.GetComponent<EdgeCollider2D>().Reset();
            horizontalBorder.GetComponent<EdgeCollider2D>().points = new Vector2[] {
                new Vector2(-scaledScreenW / 2 - 10, 0), new Vector2(scaledScreenW / 2+10, 0), new Vector2(scaledScreenW / 2+10, scaledScreenH), new Vector2(-scaledScreenW / 2 - 10, scaledScreenH),  new Vector2(-scaledScreenW / 2 - 10, 0)
            };
            horizontalBorder.GetComponent<EdgeCollider2D>().sharedMaterial = new PhysicsMaterial2D("bouncyMaterial");

            // A BoxCollider2D of default unit size is stretched to the button's world size by the
            // transform scale.
            leftButtonObj = new GameObject();
            leftButtonObj.name = "leftButton";
            leftButtonObj.transform.position = new Vector3(leftButton.x+leftButton.width/2, leftButton.y+leftButton.height/2,0);
            leftButtonObj.transform.localScale = new Vector3(leftButton.width, leftButton.height, 0);
            leftButtonObj.AddComponent<Rigidbody2D>();
            leftButtonObj.GetComponent<Rigidbody2D>().isKinematic = true;
            leftButtonObj.AddComponent<BoxCollider2D>();
            leftButtonObj.GetComponent<BoxCollider2D>().sharedMaterial = new PhysicsMaterial2D("bouncyMaterial");

            rightButtonObj = new GameObject();
            rightButtonObj.name = "rightButton";
            rightButtonObj.transform.position = new Vector3(rightButton.x+rightButton.width/4, rightButton.y + rightButton.height / 2, 0);
            rightButtonObj.transform.localScale = new Vector3(rightButton.width, rightButton.height, 0);
            rightButtonObj.AddComponent<Rigidbody2D>();
            rightButtonObj.GetComponent<Rigidbody2D>().isKinematic = true;
            rightButtonObj.AddComponent<BoxCollider2D>();
            rightButtonObj.GetComponent<BoxCollider2D>().sharedMaterial = new PhysicsMaterial2D("bouncyMaterial");
            
        }
        /// <summary>
        /// Chooses the box size from motion and shape. A moving element gets 1.1 times the
        /// diameter. A rotating square gets its diagonal, for example 10 * sqrt(2) ≈ 14.14.
        /// Everything else gets the diameter. The origin is a random whole number that keeps the
        /// box inside the play area, because Next's bound is exclusive.
        /// </summary>
        Rect CreateBoundingBox(GeneratedElementData c)
        {
            float width, height;
            if (c.moving.magnitude > 0)
            {
                width = elementDiameter * 1.1f;
                height = elementDiameter * 1.1f;
            }
            else
            {
                if (c.facingDirection == Direction.clockwise || c.facingDirection == Direction.antiClockwise)
                {
                    if (c.shape == CircleShape.blueSquare)
                    {
                        width = elementDiameter * Mathf.Sqrt(2f);
                        height = elementDiameter * Mathf.Sqrt(2f);
                    }
                    else
                    {
                        width = elementDiameter;
                        height = elementDiameter;
                    }
                }
                else
                {
                    width = elementDiameter;
                    height = elementDiameter;
                }
            }
            Rect boundigBox = new Rect(r.Next(Mathf.FloorToInt(scaledScreenW - width)), r.Next(Mathf.FloorToInt(scaledScreenH - height)), width, height);
            return boundigBox;

        }
        /// <summary>
        /// Destroys every object that has an Element component, plus the border and button objects,
        /// then empties occupied and generatedElements so the next trial starts from a blank
        /// layout. Unity's Destroy takes effect at the end of the frame.
        /// </summary>
        public void DestroyTrial()
        {
                foreach (GameObject obj in FindObjectsOfType<GameObject>())
                {
                    if (obj.GetComponent<Element>() != null)
                        Destroy(obj);
                    Destroy(verticalBorder);
                    Destroy(horizontalBorder);
                    Destroy(leftButtonObj);
                    Destroy(rightButtonObj);
                }
                occupied.Clear();
                generatedElements.Clear();
        }

        /// <summary>
        /// Every state change restarts the timer, so each state's durations are measured from zero.
        /// </summary>
        void ChangeState(GameState newState)
        {
            measuredTime = 0;
            currentState = newState;
        }

        /// <summary>
        /// The left button and the up and left arrow keys answer up or antiClockwise; for example,
        /// correctDir 5 counts as correct.
        /// </summary>
        void LeftButtonPressed()
        {
            if (correctDir == (int)Direction.antiClockwise || correctDir == (int)Direction.up)
            {
                FinishTrial(TrialResult.correct);
            }
            else
            {
                FinishTrial(TrialResult.incorrect);
            }
        }

        /// <summary>
        /// The right button and the down and right arrow keys answer down or clockwise.
        /// </summary>
        void RightButtonPressed()
        {
            if (correctDir == (int)Direction.clockwise || correctDir == (int)Direction.down)
            {
                FinishTrial(TrialResult.correct);
            }
            else
            {
                FinishTrial(TrialResult.incorrect);
            }
        }

        /// <summary>
        /// A tooLate result adds no answer entry but still records the time, so capturedTimes can
        /// be longer than capturedCorrectAnswers. The trial is destroyed before the state switch
        /// starts the result timer.
        /// </summary>
        void FinishTrial(TrialResult result)
        {
            if(result == TrialResult.correct)
            {
                capturedCorrectAnswers.Add(true);
            }
            else if(result == TrialResult.incorrect)
            {
                capturedCorrectAnswers.Add(false);
            }
            else if(result == TrialResult.tooLate)
            {
            }
            capturedTimes.Add(measuredTime);
            trialResult = result;
            DestroyTrial();
            ChangeState(GameState.trialResult);
        }

        /// <summary>
        /// Maps the correct ratio to stars: all correct gives 3, at least 80% gives 2, at least 60%
        /// gives 1, and anything lower gives 0. For example, 4/5 = 0.8 gives 2, and 3/5 gives 1.
        /// </summary>
        int AwardStars(float correctRatio)
        {
            if (correctRatio == 1)
            {
                return 3;
            }
            if (correctRatio >= 0.8f)
            {
                return 2;
            }
            if (correctRatio >= 0.6f)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// The medal thresholds are fixed at 1, 2 and 4 seconds and ignore their arguments;
        /// bronzeTime also serves as the time limit in special levels.
        /// </summary>
        float goldTime(int levelNB, int trialNB)
        {
            return 1;            
        }

        float silverTime(int levelNB, int trialNB)
        {
            return 2;            
        }

        float bronzeTime(int levelNB, int trialNB)
        {
            return 4;            
        }
        
        /// <summary>
        /// Converts buttonRect to world units and mirrors it for the right button. For example, x
        /// 20 and width 100 give a left x of 2 and a right x of 102.4 - 12 = 90.4. It then sizes
        /// stars to the total level count, centres this object's camera on the play area and
        /// letterboxes whichever screen axis is too long.
        /// </summary>
        void Start() 
        {
            leftButton = new Rect(buttonRect);
            rightButton = new Rect(buttonRect);
            rightButton.x = (float)width / 10 - (rightButton.x + rightButton.width)/10;
            rightButton.y /=10;            
            rightButton.width /= 10;
            rightButton.height /= 10;
            leftButton.x /= 10;
            leftButton.y /= 10;
            leftButton.width /= 10;
            leftButton.height /= 10;
            stars = new List<int>();
            int numOfLevels = 0;
            foreach (Block b in blocks)
            {
                numOfLevels += b.levels.Count;
            }
            for (int i = 0; i < numOfLevels; i++)
            {
                stars.Add(0);
            }
            scaledScreenW = (float)width/10;
            scaledScreenH = (float)height/10;
            GetComponent<Camera>().transform.position = new Vector3(scaledScreenW / 2, scaledScreenH / 2, -10);
            // On a wider screen, the height fits exactly. For example, on 2560x1080 the play area
            // spans 1080/57.6*102.4 = 1920 pixels, leaving 320 on each side.
            if ((float)Screen.width / Screen.height > scaledScreenW / scaledScreenH)
            {
                GetComponent<Camera>().orthographicSize = scaledScreenH / 2;
                screenOffsetW = (int)((Screen.width - Screen.height / scaledScreenH * scaledScreenW) / 2);
                screenOffsetH = 0;
            }
            else
            {
                GetComponent<Camera>().orthographicSize = scaledScreenW / Screen.width * Screen.height / 2;
                screenOffsetW = 0;
                screenOffsetH = (int)((Screen.height - Screen.width / scaledScreenW * scaledScreenH) / 2);
            }
            backgroundPlane.transform.position = new Vector2(scaledScreenW / 2, scaledScreenH / 2);
            backgroundPlane.transform.localScale = new Vector2(scaledScreenW, scaledScreenH);
            ChangeState(GameState.levelSelect);
        }

        /// <summary>
        /// Advances the timer, then handles two states. In trialResult, it waits 0.8 seconds and
        /// then starts the next trial or scores the level. In playing, it reads the arrow keys and
        /// enforces the special-level time limit.
        /// </summary>
        void Update() 
        {
            measuredTime += Time.deltaTime;
            switch (currentState)
            {
                case GameState.trialResult:
                    // A failed special trial does not advance automatically; it waits for the
                    // Restart or Back buttons drawn in OnGUI.
                    if ((currentLevel.special && trialResult == TrialResult.correct) || !currentLevel.special)
                    {
                        if (measuredTime > 0.8f)
                        {
                            if ((currentLevel.special && currentLevel.trials.Count - 1 > currentTrialNb)
                                || (!currentLevel.special && currentLevel.numberOfTrials - 1 > currentTrialNb))
                            {
                                currentTrialNb++;
                                StartTrial();
                            }
                            else
                            {
                                correctAns = 0;
                                int numOfTrials = (currentLevel.special) ? currentLevel.trials.Count : currentLevel.numberOfTrials;
                                foreach (bool b in capturedCorrectAnswers)
                                {
                                    if (b)
                                    {
                                        correctAns++;
                                    }
                                }
                                timeSum = 0;
                                foreach (float f in capturedTimes)
                                {
                                    timeSum += f;
                                }
                                awardedStars = AwardStars((float)correctAns / (float)numOfTrials);
                                // Only a better result replaces the stored stars, and totalStars
                                // is then recomputed over all levels.
                                if (stars[currentLevel.number - 1] < awardedStars)
                                {
                                    stars[currentLevel.number - 1] = AwardStars((float)correctAns / (float)numOfTrials);
                                    totalStars = 0;
                                    foreach (int i in stars)
                                    {
                                        totalStars += i;
                                    }
                                }
                                ChangeState(GameState.levelResult);
                            }
                        }
                    }
                    break;
                case GameState.playing:
                    if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.LeftArrow))
                    {
                        LeftButtonPressed();
                    }
                    else if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightArrow))
                    {
                        RightButtonPressed();
                    }
                    // Checked after the key handling, so a key press in the same frame wins; the
                    // timeout only applies to special levels.
                    if(measuredTime > bronzeTime(currentLevel.number, currentTrialNb) && currentLevel.special)
                    {
                        FinishTrial(TrialResult.tooLate);
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws per-state GUI. In playing, it shows the two answer buttons and, in special levels,
        /// a time bar coloured gold, silver or bronze. In trialResult, it shows the outcome and,
        /// for failed special trials, Restart and Back buttons. In levelResult, it shows the
        /// summary. In levelSelect, it loads a level straight away.
        /// </summary>
        void OnGUI()
        {
            switch (currentState)
            {
                case GameState.playing:
                    GUI.skin = skin;
                    
                    // A null correctIsRotating is shown as the rotating labels; the button is
                    // drawn 1.45 times wider and 1.5 times taller than translatedButtonRect.
                    if (GUI.Button(new Rect(translatedButtonRect.x - translatedButtonRect.width * 0.275f, translatedButtonRect.y - translatedButtonRect.height * 0.25f, translatedButtonRect.width * 1.45f, translatedButtonRect.height * 1.5f), (correctIsRotating == null ? true : (bool)correctIsRotating) ? "ANTI\nCLOCKWISE" : "UP", "ShapeSeekerButton"))
                    {
                        LeftButtonPressed();
                    }
                    Matrix4x4 temp = GUI.matrix;
                        // Shifts the GUI origin so the same rect lands on the opposite side; the
                        // right button's left edge ends up at Screen.width - x - 1.2 * width. The
                        // matrix is restored after drawing.
                        GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width-translatedButtonRect.width-translatedButtonRect.x*2, 0, 0), Quaternion.identity, Vector3.one);
                    if (GUI.Button(new Rect(translatedButtonRect.x - translatedButtonRect.width * 0.2f, translatedButtonRect.y-translatedButtonRect.height*0.25f, translatedButtonRect.width*1.45f, translatedButtonRect.height*1.5f), (correctIsRotating == null ? true : (bool)correctIsRotating) ? "CLOCKWISE" : "DOWN", "ShapeSeekerButton"))
                    {
                        RightButtonPressed();
                    }
                    GUI.matrix = temp;
                    if (currentLevel.special)
                    {
                        // Falls linearly from 1 to 0 over bronzeTime, so the bar shrinks across
                        // the full screen width.
                        float timeLeft = (1 - measuredTime / bronzeTime(currentLevel.number, currentTrialNb));
                        if (timeBarTex == null)
                        {
                            timeBarTex = new Texture2D(1, 1);
                        }
                        Texture2D tex = timeBarTex;
                        Color timeCol = new Color();
                        if (measuredTime < goldTime(currentLevel.number, currentTrialNb))
                        {
                            timeCol = new Color(1f, 0.84f, 0f, 0.5f);
                            //gold
                        }
                        else if (measuredTime < silverTime(currentLevel.number, currentTrialNb))
                        {
                            timeCol = new Color(0.75f, 0.75f, 0.75f, 0.5f);
                            //silver
                        }
                        else if (measuredTime < bronzeTime(currentLevel.number, currentTrialNb))
                        {
                            timeCol = new Color(0.80f, 0.50f, 0.20f, 0.5f);
                            //bronze
                        }
                        tex.SetPixel(0, 0, timeCol);
                        tex.Apply();
                        // Changes the current skin's box background, so other boxes drawn with
                        // this skin also use the bar colour.
                        GUI.skin.box.normal.background = tex;
                        GUI.Box(new Rect(0, 0, Screen.width * timeLeft, Screen.height / 20), GUIContent.none);
                    }
                    break;

                case GameState.trialResult:

                    GUIStyle resultStyle = new GUIStyle();
                    resultStyle.normal.textColor = Color.black;
                    resultStyle.fontSize = 30;
                    string resultString = string.Empty;
                    switch (trialResult)
                    {
                        case TrialResult.correct:
                            resultString = "correct";
                            break;
                        case TrialResult.incorrect:
                            resultString = "incorrect";
                            break;
                        case TrialResult.tooLate:
                            resultString = "too late";
                            break;
                    }
                    GUI.Label(new Rect(Screen.width / 2-60.0f, Screen.height / 2-15, Screen.width, Screen.height), resultString, resultStyle);
                    // The time is shown only for correct trials or in non-special levels, matching
                    // the cases that Update advances automatically.
                    if (trialResult==TrialResult.correct || !currentLevel.special)
                    {
                        GUI.Label(new Rect(Screen.width / 2-60.0f, Screen.height / 2+15, Screen.width, Screen.height), "Time: " + capturedTimes[capturedTimes.Count-1].ToString(), resultStyle);
                    }

                    if (currentLevel.special)
                    {
                        if ((trialResult == TrialResult.incorrect || trialResult == TrialResult.tooLate))
                        {
                            if (GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height/3*2, 100, 40), "Restart Level"))
                            {
                                ChangeState(GameState.preparation);
                                // LoadLevel starts trial 0 itself, so the state moves on to
                                // playing within this call.
                                LoadLevel(currentLevel.number);
                            }
                            if (GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 3 * 2+40, 100, 40), "Back to levels"))
                            {
                                // The levelSelect case below loads a level on the next GUI call,
                                // so this goes straight back into play.
                                ChangeState(GameState.levelSelect);
                            }
                        }
                    }
                    break;
                case GameState.levelResult:
                    GUIStyle correctResultStyle = new GUIStyle();
                    correctResultStyle.normal.textColor = Color.black;
                    correctResultStyle.fontSize = 30;
                    // After the last trial, currentTrialNb + 1 equals the number of trials played.
                    GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 2-45, Screen.width, Screen.height), "Correct: " + correctAns.ToString() + "/" + (currentTrialNb + 1).ToString(), correctResultStyle);
                    GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 2+15, Screen.width, Screen.height), "Total time: " + timeSum.ToString(), correctResultStyle);
                    GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 2 -15, Screen.width, Screen.height), awardedStars.ToString() + " stars", correctResultStyle);
                    if (GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 3*2, 100, 40), "Back to levels"))
                    {
                        ChangeState(GameState.levelSelect);
                    }
                    break;
                // There is no level menu here: it moves to preparation and loads pickLevel if it
                // is positive, or level 1 otherwise; if no level matches, the state stays at
                // preparation.
                case GameState.levelSelect:
                    ChangeState(GameState.preparation);
                    if (pickLevel > 0)
                    {
                        LoadLevel(pickLevel);
                    }
                    else
                    {
                    LoadLevel(1);
                    }
                    break;
            }
        }
    }
}
