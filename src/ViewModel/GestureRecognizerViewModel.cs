/*
 * Builds a code string from shapes drawn on a drag surface and runs a cheat action when the
 * finished code matches. Drag points are collected while fingers are down. Once no finger has
 * touched for CharDelay seconds, the points are classified against templates loaded at Start. A
 * confident match appends its class to the code and an asterisk to the display. After WordDelay
 * seconds idle, the code is checked and cleared.
 */
using System.Collections.Generic;
using System.Linq;
using PDollarGestureRecognizer;
using Game;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ViewModel
{
    public class GestureRecognizerViewModel : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        const float CharDelay = 0.5f;
        const float WordDelay = 5;

        public Text Text;

        public void OnDrag(PointerEventData data)
        {
            // Points store y negated, so they are in a y-down frame.
            _points.Add(new Point(data.position.x, -data.position.y, _strokeId));
        }
        public void OnBeginDrag(PointerEventData data)
        {
            if (_touchCount == 0)
                _strokeId = 0;
            _points.Add(new Point(data.position.x, -data.position.y, _strokeId));
            ++_touchCount;
        }
        public void OnEndDrag(PointerEventData data)
        {
            // The idle timer starts when any finger lifts; Update waits until the touch count is
            // back to zero.
            _touchCount--;
            _lastTouchTime = Time.realtimeSinceStartup;
        }

        void Start()
        {
            var xmlFiles = Resources.LoadAll<TextAsset>("Symbols/");
            // Every XML text asset under Symbols becomes one recognition template, loaded once.
            _gestures = xmlFiles.Select(xml => GestureIO.ReadGestureFromXML(xml.text)).ToArray();
        }
        void Update()
        {
            if (_touchCount == 0)
            {
                // Real time is used, so the delays are unaffected by the game's time scale.
                var dt = Time.realtimeSinceStartup - _lastTouchTime;

                // With a lift at 10 s, a character is classified at about 10.6 s, and the code is
                // checked after 15 s if no new stroke arrives.
                if (dt > WordDelay)
                {
                    if (!string.IsNullOrEmpty(_code))
                    {
                        CheckCode(_code);
                        _code = string.Empty;
                        Text.text = string.Empty;
                    }                    
                }
                else if (dt > CharDelay && _points.Count > 0)
                {                    
                    var result = PointCloudRecognizer.Classify(new Gesture(_points.ToArray()), _gestures);
                    Trace.Log(result.GestureClass + " - " + result.Score);
                    // A match needs a score above 0.9, except class "3", which is accepted above
                    // 0.85.
                    if (result.Score > 0.9f || (result.GestureClass == "3" && result.Score > 0.85f))
                    {
                        // A code already longer than 10 characters is discarded and restarted with
                        // the new character.
                        if (_code.Length > 10)
                        {
                            _code = result.GestureClass;
                            Text.text = "*";
                        }
                        else
                        {
                            _code += result.GestureClass;
                            Text.text += "*";
                        }
                    }
                    
                    // Points are cleared after every classification, accepted or not, so each
                    // character is recognised from its own strokes.
                    _points.Clear();
                }
            }
        }
        void CheckCode(string code)
        {
            // The code is sent to analytics and the debug log before matching; a code that matches
            // no case has no other effect.
            Manager.Instance.googleAnalytics.LogEvent("cheats", code, code, 0);
            Debug.Log(code);
            switch (code)
            {
                case cMoney:
                    Console.Instance.Message("+100 ENERGY");
                    Data.Player.Energy.Restore(100);
                    break;
                case cBigMoney:                {
                    Console.Instance.Message("+1000000 CREDITS");
                    Data.Player.Money = Data.Player.Money + 1000000;
                    break;
                }                
                case cAllModules:
                {
                    Console.Instance.Message("MODULES CLASS 100");
                    foreach (var module in ModuleClassification.CommonModules)
                    {                        
                        // Each common and rare module is added once created with 1 and again with
                        // 100, followed by one satellite per entry in Data.Satellites.
                        Data.Player.Fleet.Add(module.CreateInstance(1));
                    }
                    foreach (var module in ModuleClassification.RareModules)
                    {                        
                        Data.Player.Fleet.Add(module.CreateInstance(1));
                    }
                    foreach (var module in ModuleClassification.CommonModules)
                    {
                        Data.Player.Fleet.Add(module.CreateInstance(100));
                    }
                    foreach (var module in ModuleClassification.RareModules)
                    {
                        Data.Player.Fleet.Add(module.CreateInstance(100));
                    }
                    foreach (var satellite in Data.Satellites)
                    {
                        Data.Player.Fleet.Add(new Satellite(satellite));
                    }
                    break;
                }               
                case cAllShips:
                {
                    Console.Instance.Message("ALL SHIPS");
                    foreach (var ship in Data.AllShips)
                    {
                        // Every ship from both lists is added as a copy set to the maximum rank.
                        Data.Player.Fleet.Add(new Ship(ship) { Rank = Ship.MaxRank });
                    }
                    foreach (var ship in Data.RareShips)
                    {
                        Data.Player.Fleet.Add(new Ship(ship) { Rank = Ship.MaxRank });
                    }
                    break;
                }
            }
        }
        

        readonly List<Point> _points = new List<Point>();
        Gesture[] _gestures;
        string _code = string.Empty;

        int _strokeId;
        int _touchCount;
        float _lastTouchTime;

        /// <summary>
        /// The recognised string must equal one of these constants exactly for its case to run.
        /// </summary>
        const string cMoney = "83615";
        const string cBigMoney = "360049";
        const string cAllModules = "349213";
        const string cAllShips = "bacbdb";
    }
} 
