using System;
using System.Text.RegularExpressions;

using Keysight.STF.Type;

namespace Keysight.STF.Data
{
/// <summary>
/// One of the central class of the framework
/// Used to evaluatie string and assign string/variable to particular hash key defined in table maanger
/// </summary>
    public class Evaluator
    {
        #region Constants
        /// <summary>
        /// The regular expression for assignment format 
        /// <![CDATA[ ^\s*%(.*):([^%]*)%\s*=\s*(.*)$ ]]>
        /// this is a compiled regex.
        /// </summary>
        private const string ASSIGN_REGEX = @"^\s*%(.*):([^%]*)%\s*=\s*(.*)$";
        /// <summary>
        /// The regular expression for subsitution format
        /// <![CDATA[ (.*)%(.*):([^%]*)%(.*) ]]>
        /// this is a compiled regex.
        /// </summary>
        private const string SUBSITUTION_REGEX = @"(.*)%(.*):([^%]*)%(.*)";
        /// <summary>
        /// The regualar expression for stringequal
        /// <![CDATA[ (.*)(streq\(([^%]*),([^)%]*)\))(.*)  ]]>
        /// this is a compiled regex.
        /// </summary>
        private const string STRING_EQUAL_REGEX = @"(.*)(streq\(([^%]*),([^)%]*)\))(.*)";

        #endregion

        #region Private fields

        /// <summary>
        /// The regular expression for assignment format
        /// </summary>
        private Regex m_AssignRegex;
        /// <summary>
        /// The regular expression for subsitution format
        /// </summary>
        private Regex m_SubsitutionRegex;
        /// <summary>
        /// The regular expression for stringequal
        /// </summary>
        private Regex m_StringEqualRegex;
        /// <summary>
        /// The reference of the instance of table manager
        /// </summary>
        private TableManager m_TableMgr;
        #endregion        

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tableMgr">
        /// Reference of table manager object
        /// </param>
        public Evaluator(ref TableManager tableMgr)
        {
            // Only the reference is kept; every lookup and assignment goes to this table manager.
            m_TableMgr = tableMgr;
            // Without Singleline, '.' stops at a line break, so an assignment and its value must
            // fit on one line.
            m_AssignRegex = new Regex(ASSIGN_REGEX, RegexOptions.Compiled);
            // The greedy first group makes the last "streq(" call match first, and the first
            // argument runs to the last comma: "streq(a,b,c)" compares "a,b" with "c".
            m_StringEqualRegex = new Regex(STRING_EQUAL_REGEX, RegexOptions.Compiled | RegexOptions.Singleline);
            // The greedy groups make the last %type:key% token match first. Example: "a %STR:x% b
            // %NUM:y% c" gives left "a %STR:x% b ", type "NUM", key "y", right " c", and recursion
            // then expands the left part.
            m_SubsitutionRegex = new Regex(SUBSITUTION_REGEX, RegexOptions.Compiled | RegexOptions.Singleline);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// To evaluate a specified string which is defined in test harness system
        /// Not to use this method if failure status is not required from evaluation
        /// </summary>
        /// <param name="eval">
        /// specified string
        /// </param>
        /// <returns>
        /// Evaluated value
        /// </returns>
        /// <exception cref="DataException">Invalid evaluation string</exception>
        public object EvaluateSubsitution(string eval)
        {
            bool sucess = false;
            // The success flag is dropped, so callers cannot tell a plain string from an expanded
            // one.
            return EvaluateSubsitution(eval, ref sucess);
        }

        /// <summary>
        /// To evaluate a specified string which is defined in test harness system with 
        /// failure status 
        /// </summary>
        /// <param name="eval">
        /// specified string
        /// </param>
        /// <param name="success">
        /// failure status
        /// </param>
        /// <returns>
        /// evaluated value
        /// </returns>
        /// <exception cref="DataException">Invalid evaluation string</exception>        
        public object EvaluateSubsitution(string eval, ref bool success)
        {
            // Null or empty text comes back unchanged, and success is left as it was.
            if (eval == null || eval == "")
            {
                return eval;
            }            
            //Match subsitution format
            Match matchSub = m_SubsitutionRegex.Match(eval);
            // Substitution is tried before streq. Type names are matched case-insensitively, so
            // "%str:x%" and "%STR:x%" both read a string.
            if (matchSub.Success)
            {
                //Parsing each part of string
                //Left of express
                string left = matchSub.Groups[1].Value;
                //Type of expression
                string type = matchSub.Groups[2].Value;
                //Hashkey of expression
                string hashKey = matchSub.Groups[3].Value;
                //Right of expression
                string right = matchSub.Groups[4].Value;

                // After the lookup, left and right are expanded, joined around the value, and the
                // whole text is expanded again. A value that holds a %type:key% token is therefore
                // expanded too. This path only ever sets success to true.
                string valueToReplace = null;
                //Parse string type
                if (type.ToUpper().Equals("STR"))
                {
                    valueToReplace = m_TableMgr.GetString(hashKey);
                }
                //Parse numeric type
                else if (type.ToUpper().Equals("NUM"))
                {
                    valueToReplace = m_TableMgr.GetNumeric(hashKey).ToString();
                }
                else
                {
                    // Any other type, such as the empty one in "%:x%", throws DataException.
                    throw new DataException("Invalid type subsitution: " + type.ToUpper());
                }
                //Successful evaluation
                success = true;
                //Recursion to evaluate left and right string
                return EvaluateSubsitution(EvaluateSubsitution(left) + valueToReplace + EvaluateSubsitution(right), ref success);
            }

            //Match stringequal format
            Match matchStringEqual = m_StringEqualRegex.Match(eval);
            // Because substitution runs first, streq is matched only once no %type:key% token is
            // left.
            if (matchStringEqual.Success)
            {
                //Evaluate first and second argument
                string first = EvaluateSubsitution(matchStringEqual.Groups[3].Value).ToString();
                string second = EvaluateSubsitution(matchStringEqual.Groups[4].Value).ToString();
                //Compare the evaluated string
                string result = StringEqual(first, second);
                // The call is replaced by its result and the text is expanded again, so several or
                // nested streq calls resolve one per pass. Example: "x streq(ab, ab ) y" becomes
                // "x (1.0) y".
                success = true;
                //Recursion to evaluate left and right string in the main form
                return EvaluateSubsitution(EvaluateSubsitution(matchStringEqual.Groups[1].Value).ToString() + EvaluateSubsitution(result) + EvaluateSubsitution(matchStringEqual.Groups[5].Value));
            }

            //Return plain format
            return eval;

        }

        /// <summary>
        /// To compare two string without trailing space
        /// </summary>
        /// <param name="first">
        /// first string for compare
        /// </param>
        /// <param name="second">
        /// second string for compare
        /// </param>
        /// <returns>
        /// evaluated string
        /// </returns>
        private string StringEqual(string first, string second)
        {
            // Leading and trailing whitespace are both ignored, and the comparison is
            // case-sensitive.
            if (first.Trim() == second.Trim())
            {
                return "(1.0)";
            }
            else
            {
                return "(0.0)";
            }
        }

        /// <summary>
        /// To evaluate an assignment string
        /// Not to use this method if failure status is not required from evaluation
        /// </summary>
        /// <param name="eval">
        /// Specified assignment string
        /// </param>
        public void EvaluateAssignment(string eval)
        {
            // The success flag is dropped, so text that is not an assignment is ignored without
            // notice.
            bool sucess = false;
            EvaluateAssignment(eval, ref sucess);
        }

        /// <summary>
        /// To evaluate a assignment string with failure status
        /// </summary>
        /// <param name="eval">
        /// Specified subsitution string
        /// </param>
        /// <param name="success">
        /// Failure status
        /// </param>
        /// <exception cref="DataException">Invalid evaluation string</exception> 
        public void EvaluateAssignment(string eval, ref bool success)
        {
            if (eval == null || eval == "")
            {
                // Unlike substitution, null or empty text throws here.
                throw new DataException("Evaluation string is null");
            }            
            //Match assignment format
            Match matchAssign = m_AssignRegex.Match(eval);
            // Matches "%type:key% = value" with optional spaces; "%NUM:gain% = 2.5" sets gain to
            // 2.5. The value is stored as written, and tokens in it are not expanded.
            if (matchAssign.Success)
            {
                //Parsing each part of string
                //Type of assignment
                string type = matchAssign.Groups[1].Value;
                //Hash key in expression
                string hashKey = matchAssign.Groups[2].Value;
                //Value to assign
                string value = matchAssign.Groups[3].Value;
                //Assignment string
                if (type.ToUpper().Equals("STR"))
                {
                    m_TableMgr.SetString(hashKey, value, false);
                }
                else if (type.ToUpper().Equals("NUM"))
                {
                    m_TableMgr.SetNumeric(hashKey, Convert.ToDouble(value), false);
                }
                else
                {
                    // A type other than STR or NUM throws before anything is set.
                    throw new DataException("Invalid type assignment: " + type.ToUpper());
                }
                //sucessful assignment
                success = true;
                return;
            }

            //not operation for other string
            success = false;
            // Text that is not an assignment sets success to false and changes nothing.
            return;
        }

        #endregion
    }
}
