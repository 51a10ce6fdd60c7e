/*
 * Reads every challenge definition from the "challenges" text resource, an XML file, and copies
 * its values into Challenge objects fetched by name. LoadChallenges parses the text once and
 * passes the document's first node to BuildChallenges. That method walks each "challenge" element,
 * matches it to "Challenge N" by its position, and sets fields from child elements that each carry
 * a "value" attribute. Hoop children are turned into AbstractHoop objects by LoadHoop. Once all of
 * a challenge's children have been read, LoadCompleted is called on it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public static class ChallengeParser
{
    #region Fields
    static Dictionary<string, int> floats;
    static Dictionary<string, int> bools;

    static bool loaded = false;
    #endregion

    #region Public Methods.
    public static void LoadChallenges()
    {
        // The flag is set only after parsing succeeds. If the load throws, the next call tries
        // again from scratch.
        if(loaded)
            return;
        
        TextAsset asset = Resources.Load("challenges") as TextAsset;
        
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(asset.text);
        
        // The challenge elements are read from the document's first node, so that node must be the
        // root element that holds them.
        BuildChallenges(doc.FirstChild);
        
        loaded = true;
    }
    #endregion
    
    #region Private Methods.
    private static void BuildChallenges(XmlNode document)
    {
        int count = 0;
        
        foreach(XmlNode node in document.ChildNodes)
        {
            if(node.Name != "challenge")
                continue;
            
            // The count goes up before the lookup, so numbering follows the element's position
            // even when a lookup fails. For example, the third "challenge" element always maps to
            // "Challenge 3".
            count++;
            
            Challenge challenge;
            
            try
            {
                challenge = Challenge.Get("Challenge "+count);
            }
            catch{
                // If no challenge exists for this position, the whole element is skipped and none
                // of its values are read.
                continue;
            }
            
            foreach(XmlNode variable in node.ChildNodes)
            {
                // Child names not listed below are ignored. A repeated name overwrites the earlier
                // value, except "hoop", which adds another hoop each time.
                switch(variable.Name)
                {
                    case "description":
                        challenge.description = variable.Attributes["value"].Value;
                        break;
                        
                    case "saveID":
                        // The stored id gets the same "Challenge " prefix as the lookup name, so a
                        // value of "7" becomes "Challenge 7".
                        challenge.saveID = "Challenge "+variable.Attributes["value"].Value;
                        break;
                        
                    case "scrollSpeed":
                        // The file's decimals use a point whatever the device locale.
                        challenge.defaultScrollSpeed = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                        break;
                        
                    case "gravity":
                        challenge.defaultGravity = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                        break;
                        
                    case "flapForce":
                        challenge.defaultFlapForce = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                        break;
                        
                    case "continue":
                        // Only the exact lowercase text "true" gives true. "True", "1" or any
                        // other text gives false. The other flag cases below follow the same rule.
                        challenge.hasContinue = variable.Attributes["value"].Value == "true";
                        break;
                        
                    case "winSwishes":
                        string value = variable.Attributes["value"].Value;
                        
                        // The first character picks the test and is then always dropped. "=5"
                        // gives Equal with 5, and ">3" or any other leading character gives
                        // Greater with 3. The value needs at least one character.
                        if(value[0] == '=')
                            challenge.testCondition = Challenge.Condition.Equal;
                        else
                            challenge.testCondition = Challenge.Condition.Greater;
                            
                        // Unlike the float fields, this integer is parsed with the device's
                        // current culture.
                        challenge.swishAmount = int.Parse(value.Substring(1));
                        break;
                    case "pixel":
                        challenge.pixel = variable.Attributes["value"].Value == "true";
                        break;
                    case "narrow":
                        challenge.narrow = variable.Attributes["value"].Value == "true";
                        break;
                        
                    case "gravityCentered":
                        challenge.gravityCentered = variable.Attributes["value"].Value == "true";
                        break;
                        
                    case "flapCentered":
                        challenge.flapCentered = variable.Attributes["value"].Value == "true";
                        break;
                        
                    case "invisible":
                        challenge.invisible = variable.Attributes["value"].Value == "true";
                        break;
                        
                    // Any text other than the three named modes, including a misspelling, resets
                    // the mode to None.
                    case "mirror":
                        switch(variable.Attributes["value"].Value)
                        {
                            case "horizontal":
                                challenge.mirror = Challenge.MirrorMode.Horizontal;
                                break;
                            case "vertical":
                                challenge.mirror = Challenge.MirrorMode.Vertical;
                                break;
                            case "both":
                                challenge.mirror = Challenge.MirrorMode.Both;
                                break;
                            default:
                                challenge.mirror = Challenge.MirrorMode.None;
                                break;
                        }
                        break;
                    case "timeScale":
                        challenge.defaultTimeScale = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                        break;
                        
                    case "finishDistance":
                        challenge.finishDistance = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                        break;
                        
                    case "hoop":
                        AbstractHoop hoop = LoadHoop(variable);
                        challenge.AddHoop(hoop);    
                        break;
                }
            }
            
            // Called once per challenge, after every child element has been applied, including all
            // of its hoops.
            challenge.LoadCompleted();
        }
    }
    
    /// <summary>
    /// Builds one hoop from a "hoop" element. The element's own "value" attribute gives the type,
    /// and its children give the geometry and motion values. Children with unknown names are
    /// skipped, and fields with no matching child keep their defaults.
    /// </summary>
    private static AbstractHoop LoadHoop(XmlNode node)
    {
        AbstractHoop hoop = new AbstractHoop();
        
        hoop.type = node.Attributes["value"].Value;
        
        foreach(XmlNode variable in node.ChildNodes)
        {
            switch(variable.Name)
            {
                case "height":
                    hoop.height = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                    break;
                    
                case "angle":
                    hoop.angle = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                    break;
                    
                case "width":
                    hoop.width = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                    break;
                    
                case "speed":
                    hoop.speed = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                    break;
                    
                case "distance":
                    hoop.distance = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                    break;
                    
                case "bound":
                    hoop.bound = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                    break;
                    
                case "startPosition":
                    hoop.startPosition = float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture);
                    break;
                    
                case "startDirection":
                    hoop.startDirection = variable.Attributes["value"].Value;
                    break;
                    
                case "fromRight":
                    hoop.fromRight = variable.Attributes["value"].Value == "true";
                    break;
                    
                // Unlike the challenge-level values of the same name, these four are not stored as
                // defaults. Each becomes a named trigger on the hoop, in the order they appear in
                // the file.
                case "scrollSpeed":
                    hoop.AddTrigger(new ChallengeVolatileProperty("scrollSpeed", float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture)));
                    break;
                    
                case "gravity":
                    hoop.AddTrigger(new ChallengeVolatileProperty("gravity", float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture)));
                    break;
                    
                case "flapForce":
                    hoop.AddTrigger(new ChallengeVolatileProperty("flapForce", float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture)));
                    break;
                    
                case "timeScale":
                    hoop.AddTrigger(new ChallengeVolatileProperty("timeScale", float.Parse(variable.Attributes["value"].Value, CultureInfo.InvariantCulture)));
                    break;
            }
        }
        
        return hoop;
    }
    #endregion
}
