using System;

namespace EvlaZo.GameHotKey.Macro;

/// <summary>
/// Tracks nested if / else-if / else blocks as a linked chain of LogicLinkMode nodes, with the
/// innermost block in GloBalLogicLinkMode and its outer blocks reached through Parent.
/// </summary>
public class LogicControl:IDisposable
{
    public LogicControl()
    {

    }

    /// <summary>
    /// Innermost open block; null means no block is being tracked.
    /// </summary>
    public LogicLinkMode GloBalLogicLinkMode { get; set; } = null;

    /// <summary>
    /// Whether the current line should run: true runs it, false skips it, and null stops all
    /// further logic handling.
    /// </summary>
    public bool? GloBalResult{ get; set; } = true;

    /// <summary>
    /// Resets to the starting state, so the instance can be reused for another script.
    /// </summary>
    public void Dispose()
    {
        GloBalLogicLinkMode=null;
        GloBalResult=true;
    }

    /// <summary>
    /// 指令控制逻辑
    /// </summary>
    public void StatrControlLogic(MacroConstant.LogicType CurlineType,ref MacroConstant.LogicType PrelineType)
    {
        // A null result is final: no later line can change it.
        if(GloBalResult == null)
        {
            return;
        }

        switch (CurlineType)
        {
            case MacroConstant.LogicType.IfType:
                {
                    if(GloBalLogicLinkMode==null)
                    {
                        GloBalLogicLinkMode = new LogicLinkMode() { LogicType = MacroConstant.LogicType.IfType };
                        // A top-level if line itself always runs; its condition result is recorded
                        // later when the left brace arrives.
                        GloBalResult = true;
                    }
                    else
                    {
                        // A closed block with no parent is finished, so the new if starts a fresh
                        // chain; a closed block inside another is left, so the new if follows it in
                        // the enclosing block; a node that never got a brace clears the chain and
                        // returns without adding a node.
                        switch(GloBalLogicLinkMode.CurlyBraceType)
                        {
                            case MacroConstant.LogicType.RightCurlyBrace:
                                {
                                    if (GloBalLogicLinkMode.Parent == null)
                                    {
                                        GloBalLogicLinkMode = null;
                                    }
                                    else
                                    {
                                        GloBalLogicLinkMode = GloBalLogicLinkMode.Parent;
                                    }
                                    break;
                                }
                            case MacroConstant.LogicType.None:
                                {
                                    GloBalLogicLinkMode = null;
                                    return; 
                                }
                        }


                        // Push a new node for this if as a child of the current one.
                        LogicLinkMode logicLinkMode = new LogicLinkMode() { LogicType = MacroConstant.LogicType.IfType };
                        logicLinkMode.Parent = GloBalLogicLinkMode;
                        GloBalLogicLinkMode = logicLinkMode;
                        
                        if (GloBalLogicLinkMode.Parent != null)
                        { 
                            // Inside an open or closed parent block the if runs only when the
                            // parent's CurResult is true; a parent with no brace leaves
                            // GloBalResult unchanged.
                            if(GloBalLogicLinkMode.Parent.CurlyBraceType != MacroConstant.LogicType.None)
                            {
                                if (GloBalLogicLinkMode.Parent.CurResult != null && GloBalLogicLinkMode.Parent.CurResult.Value)
                                {
                                    GloBalResult = true;
                                }
                                else
                                {
                                    GloBalResult = false;
                                }
                            }
                        }
                        else
                        {
                            GloBalResult = true;
                        }
                    }
                    break;
                }
            case MacroConstant.LogicType.ElseIfType: 
            case MacroConstant.LogicType.ElseType:
                {
                    // else-if and else only continue a chain when the previous line closed a
                    // block; after any other line type they are treated as runnable.
                    switch(PrelineType)
                    {

                        case MacroConstant.LogicType.RightCurlyBrace:
                            {
                                if(GloBalLogicLinkMode!=null)
                                {
                                    // The closed node is reused for the next branch instead of
                                    // pushing a new one.
                                    GloBalLogicLinkMode.LogicType = CurlineType;

                                    if(GloBalLogicLinkMode.Parent!= null)
                                    {
                                        if (GloBalLogicLinkMode.Parent.CurResult != null && GloBalLogicLinkMode.Parent.CurResult.Value)
                                        {
                                            // A branch runs only when no earlier branch in the
                                            // chain passed: a true CurResult or a set PassResult
                                            // means one already ran.
                                            if(GloBalLogicLinkMode.CurResult != null)
                                            {
                                                if (GloBalLogicLinkMode.CurResult.Value)
                                                {
                                                    GloBalResult = false;
                                                }
                                                else
                                                {
                                                    if (GloBalLogicLinkMode.PassResult != null && GloBalLogicLinkMode.PassResult.Value)
                                                    {
                                                        GloBalResult = false;
                                                    }
                                                    else
                                                    {
                                                        GloBalResult = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A null CurResult means the earlier branch never
                                                // opened a brace, so this branch is skipped.
                                                GloBalResult = false;
                                            }
                                        }
                                        else
                                        {
                                            // Inside a parent that is not running, every branch is
                                            // skipped.
                                            GloBalResult = false;
                                        }
                                    }
                                    else
                                    {
                                        if (GloBalLogicLinkMode.CurResult != null)
                                        {
                                            if (GloBalLogicLinkMode.CurResult.Value)
                                            {
                                                GloBalResult = false;
                                            }
                                            else
                                            {
                                                if (GloBalLogicLinkMode.PassResult != null && GloBalLogicLinkMode.PassResult.Value)
                                                {
                                                    GloBalResult = false;
                                                }
                                                else
                                                {
                                                    GloBalResult = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            GloBalResult = false;
                                        }
                                    }
                                }
                                else
                                {
                                    GloBalResult = false;
                                }
                            }
                            break;
                        default:
                            {
                                GloBalResult = true;
                                break;
                            }
                    }
                    break;
                }
            case MacroConstant.LogicType.LeftCurlyBrace:
                {
                    if (GloBalLogicLinkMode != null)
                    {

                        if (GloBalLogicLinkMode.Parent != null)
                        {
                            // Parent.CurResult is read with .Value, so a parent whose CurResult is
                            // still null throws here.
                            bool paresult= GloBalLogicLinkMode.Parent.CurResult.Value;

                            if (paresult)
                            {
                                switch (PrelineType)
                                {
                                    case MacroConstant.LogicType.IfType:
                                    case MacroConstant.LogicType.ElseIfType:
                                    case MacroConstant.LogicType.ElseType:
                                        {
                                            // A brace after an if, else-if or else records that
                                            // branch's outcome; GloBalResult is expected to hold
                                            // the condition result here.
                                            GloBalLogicLinkMode.LogicType = PrelineType;
                                            GloBalLogicLinkMode.CurlyBraceType = CurlineType;
                                            GloBalLogicLinkMode.CurResult = GloBalResult.Value;
                                            if(GloBalResult.Value)
                                            {
                                                // PassResult is only ever set to true, so once any
                                                // branch in the chain has run, later else-if and
                                                // else branches are skipped.
                                                GloBalLogicLinkMode.PassResult =  true ;
                                            }

                                            break;
                                        }
                                    default:
                                        {
                                            GloBalResult = false;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                switch (PrelineType)
                                {
                                    case MacroConstant.LogicType.IfType:
                                    case MacroConstant.LogicType.ElseIfType:
                                    case MacroConstant.LogicType.ElseType:
                                        {
                                            GloBalLogicLinkMode.LogicType = PrelineType;
                                            GloBalLogicLinkMode.CurlyBraceType = CurlineType;
                                            // Under a parent that is not running, the branch is
                                            // recorded as not taken whatever the condition gave.
                                            GloBalLogicLinkMode.CurResult = false;

                                            break;
                                        }
                                    default:
                                        {
                                            GloBalResult = false;
                                            break;
                                        }
                                }

                                // Lines inside a block whose parent is not running are always
                                // skipped.
                                GloBalResult = false;
                            }
                        }
                        else
                        {
                            //适用于:1.第一个判断满足条件 2.完全不包含判断语句
                            switch (PrelineType)
                            {
                                case MacroConstant.LogicType.IfType:
                                case MacroConstant.LogicType.ElseIfType:
                                case MacroConstant.LogicType.ElseType:
                                    {
                                        GloBalLogicLinkMode.LogicType = PrelineType;
                                        GloBalLogicLinkMode.CurlyBraceType = CurlineType;
                                        GloBalLogicLinkMode.CurResult = GloBalResult.Value;
                                        if (GloBalResult.Value)
                                        {
                                            GloBalLogicLinkMode.PassResult = true;
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        GloBalResult = false;
                                        break;
                                    }
                            }
                        }
                    }
                    else
                    {
                        // A left brace with no open block is skipped.
                        GloBalResult = false;
                    }
                    break;

                }
            case MacroConstant.LogicType.RightCurlyBrace:
                {
                    if (GloBalLogicLinkMode != null)
                    {
                        // The CurlyBraceType of the current node tells which brace this one
                        // closes: a RightCurlyBrace there means the inner block is already closed,
                        // so this brace closes the parent.
                        switch (GloBalLogicLinkMode.CurlyBraceType)
                        {
                            case MacroConstant.LogicType.RightCurlyBrace:
                                {
                                    if (GloBalLogicLinkMode.Parent != null)
                                    {
                                        if (GloBalLogicLinkMode.Parent.CurResult != null && GloBalLogicLinkMode.Parent.CurResult.Value)
                                        {
                                            switch (GloBalLogicLinkMode.Parent.LogicType)
                                            {
                                                case MacroConstant.LogicType.IfType:
                                                case MacroConstant.LogicType.ElseIfType:
                                                    {
                                                        break;
                                                    }
                                                case MacroConstant.LogicType.ElseType:
                                                    {
                                                        // When the parent is an else, the inner chain's
                                                        // outcome is copied upward, and PassResult is only
                                                        // overwritten if it was already true.
                                                        GloBalLogicLinkMode.Parent.CurResult = GloBalLogicLinkMode.CurResult.Value;
                                                        if (GloBalLogicLinkMode.Parent.PassResult != null && GloBalLogicLinkMode.Parent.PassResult.Value)
                                                        {
                                                            GloBalLogicLinkMode.Parent.PassResult = GloBalLogicLinkMode.CurResult.Value;
                                                        }
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        GloBalResult = false;
                                                        break;
                                                    }
                                            }


                                        }

                                        // Pop to the parent and mark it closed so a following
                                        // else-if or else attaches to it.
                                        GloBalLogicLinkMode = GloBalLogicLinkMode.Parent;
                                        GloBalLogicLinkMode.CurlyBraceType = MacroConstant.LogicType.RightCurlyBrace;
                                        // Lines after the closed block run when its enclosing
                                        // block runs, or always at top level.
                                        GloBalResult = GloBalLogicLinkMode.Parent == null || (GloBalLogicLinkMode.Parent.CurResult != null && GloBalLogicLinkMode.Parent.CurResult.Value);
                                    }
                                    else
                                    {
                                        // A closing brace with no enclosing block is skipped.
                                        GloBalResult = false;
                                    }
                                    break;
                                }
                            case MacroConstant.LogicType.LeftCurlyBrace:
                                {
                                    // Closes the block opened by the matching left brace.
                                    GloBalLogicLinkMode.CurlyBraceType = MacroConstant.LogicType.RightCurlyBrace;
                                    if (GloBalLogicLinkMode.Parent != null)
                                    {
                                        // After the block, lines run again only if the enclosing
                                        // block is running; at top level they always run.
                                        GloBalResult = (GloBalLogicLinkMode.Parent.CurResult != null && GloBalLogicLinkMode.Parent.CurResult.Value) ? true : false;
                                    }
                                    else
                                    {
                                        GloBalResult = true;
                                    }

                                    break;
                                }
                            default:
                                {
                                    GloBalResult = false;
                                    break;
                                }
                        }

                    }
                    else
                    {
                        GloBalResult = false;
                    }

                    break;
                }
        }

        // Recorded through the ref parameter so the next call can tell what kind of line came
        // before it; this is skipped when GloBalResult was null on entry or when an if clears an
        // unbraced chain.
        PrelineType = CurlineType;
    }
}
